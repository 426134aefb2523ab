// The host's user: turns typed commands into the engine's input and frames, and describes what
// the screen shows.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;

public class Player
{
    /// <summary>
    /// Extra frames stepped after an input ends, so what it starts can run on before the next
    /// command is read; a click therefore steps 1 + (1 + 20) = 22 frames.
    /// </summary>
    const int SettleFrames = 20;
    readonly TextWriter output;

    public Player(TextWriter output)
    {
        this.output = output;
    }

    /// <summary>
    /// Set only by Stop and never cleared; Frames and the slide loop stop stepping once it is true,
    /// and Program's read loop ends on it.
    /// </summary>
    public bool Quit { get; private set; }

    /// <summary>
    /// Checking Engine.QuitRequested after each step ends the run on the frame game code asks to
    /// quit; a count of zero or less steps nothing.
    /// </summary>
    public void Frames(int count)
    {
        for (int i = 0; i < count && !Quit; i++)
        {
            Engine.Step();
            if (Engine.QuitRequested) Stop();
        }
    }

    void Stop()
    {
        // The guard sends ApplicationQuit at most once, although Stop is reached from the engine's
        // request, the quit command and Program's final Execute("quit").
        if (Quit) return;
        Engine.ApplicationQuit();
        Quit = true;
    }

    static Camera UICamera { get { return GameObject.Find("UICamera").GetComponent<Camera>(); } }

    public void Execute(string line)
    {
        // Splits at the first space and trims: "click GUI_Button_Start" gives verb "click" and arg
        // "GUI_Button_Start", while a bare "look" gives an empty arg. Verbs are matched
        // case-sensitively.
        line = line.Trim();
        int space = line.IndexOf(' ');
        string verb = space < 0 ? line : line.Substring(0, space);
        string arg = space < 0 ? string.Empty : line.Substring(space + 1).Trim();
        switch (verb)
        {
            // A blank line, or one whose verb is "#" such as "# note", does nothing and steps no
            // frame.
            case "": case "#": break;
            case "click": Click(arg); break;
            case "key":
                if (arg != "escape") { output.WriteLine("unknown key " + arg); break; }
                Input.SetKeyDown(KeyCode.Escape);
                Frames(1 + SettleFrames);
                break;
            // Parsed with the invariant culture, so "12.5" reads the same under any locale; the
            // sign picks the direction.
            case "slide": Slide(float.Parse(arg, CultureInfo.InvariantCulture), false); break;
            case "flick": Slide(float.Parse(arg, CultureInfo.InvariantCulture), true); break;
            case "type":
                // Last is the most recently opened keyboard; its text is replaced whole, then one
                // frame lets the game read it.
                if (TouchScreenKeyboard.Last == null) { output.WriteLine("no keyboard is open"); break; }
                TouchScreenKeyboard.Last.text = arg;
                Frames(1);
                break;
            // Seconds become whole frames: at 60 frames per second "wait 0.5" steps
            // Math.Round(30.0) = 30 frames, and Math.Round rounds halves to even, so 2.5 becomes
            // 2.
            case "wait": Frames((int)Math.Round(double.Parse(arg, CultureInfo.InvariantCulture) * Engine.FramesPerSecond)); break;
            case "look": Look(); break;
            case "pause":
                Engine.Broadcast("OnApplicationPause", true);
                Frames(1);
                break;
            case "quit": Stop(); break;
            default: output.WriteLine("unknown command " + verb); break;
        }
    }

    void Click(string name)
    {
        GameObject go = GameObject.Find(name);
        // A missing or off-screen object only prints a message; nothing is pressed and no frame is
        // stepped.
        if (go == null) { output.WriteLine("no object " + name); return; }
        Camera cam = UICamera;
        Vector3 p = go.transform.position;
        if (!cam.Sees(p)) { output.WriteLine(name + " is not on screen"); return; }
        // The point is the offset from the UI camera, so an object at (5, y + 10, 0) under the
        // camera at (0, y, -10) gives (5, 10, 10).
        Vector3 screen = p - cam.transform.position;
        Input.SetMouseButton(true, false, screen);
        Frames(1);
        Input.SetMouseButton(false, true, screen);
        Frames(1 + SettleFrames);
    }

    // A finger down near the bottom edge, moved by dx (a flick ends fast, a slide ends still), then lifted.
    void Slide(float dx, bool flick)
    {
        // orthographicSize is half the view's height, so this is the horizontal centre, 2 units
        // above the bottom edge, in the same camera-relative units as Click.
        Vector2 pos = new Vector2(0, -UICamera.orthographicSize + 2);
        float dt = 1f / Engine.FramesPerSecond;
        Input.SetTouches(new Touch { phase = TouchPhase.Began, position = pos, deltaTime = dt });
        Frames(1);
        // A flick moves all of dx in one Moved frame; a slide moves 40 units a frame, so dx = 100
        // gives moves of 40, 40, then 20, the last cut to what is left. With dx = 0 the loop sends
        // no Moved frame.
        float step = flick ? dx : Math.Sign(dx) * 40f;
        for (float done = 0; Math.Abs(done) < Math.Abs(dx) && !Quit; done += step)
        {
            float move = Math.Abs(dx - done) < Math.Abs(step) ? dx - done : step;
            pos = pos + new Vector2(move, 0);
            Input.SetTouches(new Touch { phase = TouchPhase.Moved, position = pos, deltaPosition = new Vector2(move, 0), deltaTime = dt });
            Frames(1);
        }
        if (!flick)
        {
            // Only a slide gets this zero-delta frame; a flick's Ended follows its single Moved
            // frame, so the last delta seen there is the whole dx.
            Input.SetTouches(new Touch { phase = TouchPhase.Moved, position = pos, deltaPosition = new Vector2(0, 0), deltaTime = dt });
            Frames(1);
        }
        Input.SetTouches(new Touch { phase = TouchPhase.Ended, position = pos, deltaTime = dt });
        Frames(1 + SettleFrames);
    }

    public void Look()
    {
        output.WriteLine("state: " + GUIBase.getGUIBase().GuiState);
        Camera cam = UICamera;
        foreach (string text in VisibleTexts(cam)) output.WriteLine("text: " + text);
        List<string> buttons = new List<string>();
        foreach (GameObject go in Engine.SceneObjects())
        {
            GUIButton b = go.GetComponent<GUIButton>();
            // Listed only if active, drawn by an enabled renderer and inside the UI camera's view;
            // "(off)" marks a button that reports itself disabled or whose collider is off.
            if (b == null || !go.activeInHierarchy || go.renderer == null || !go.renderer.enabled || !cam.Sees(go.transform.position)) continue;
            buttons.Add(go.name + (b.IsDisabled() || !go.collider.enabled ? " (off)" : string.Empty));
        }
        output.WriteLine("buttons: " + string.Join(", ", buttons));
        foreach (string container in new[] { "End_Game_BG", "Splash_Container", "UICamera" })
        {
            GameObject c = GameObject.Find(container);
            // Only children whose names end in "(Clone)" are listed, without the suffix:
            // "Splash_CollectAll(Clone)" prints "shown: Splash_CollectAll".
            foreach (Transform child in c.transform)
                if (child.gameObject.name.EndsWith("(Clone)")) output.WriteLine("shown: " + child.gameObject.name.Replace("(Clone)", string.Empty));
        }
        Board board = GameLoop.getGameLoop().GetBoard();
        // One line per row of BoardToPaint, one Letter per tile.
        if (GUIBase.getGUIBase().GuiState == GUIState.Game && board != null && board.BoardToPaint != null)
        {
            output.WriteLine("board:");
            foreach (Tile[] row in board.BoardToPaint)
                output.WriteLine("  " + new string(row.Select(Letter).ToArray()));
        }
    }

    static char Letter(Tile tile)
    {
        // Null tiles and any type not listed below print '.', so a row of Roses, Water and null
        // prints "RB.".
        if (tile == null) return '.';
        switch (tile.GetTileType())
        {
            case Tile.Type.Roses: return 'R';
            case Tile.Type.Grass: return 'G';
            case Tile.Type.Water: return 'B';
            case Tile.Type.Wheat: return 'Y';
            case Tile.Type.Candy: return 'P';
            case Tile.Type.Stone: return 'N';
            case Tile.Type.Player1: return '1';
            case Tile.Type.Player2: return '2';
            default: return '.';
        }
    }

    // Texts of text fields (one glyph object per character) and text meshes the UI camera shows.
    public static List<string> VisibleTexts(Camera cam)
    {
        List<string> texts = new List<string>();
        foreach (GameObject go in Engine.SceneObjects())
        {
            // These checks apply to both kinds of text, so nothing inactive or outside the view is
            // listed.
            if (!go.activeInHierarchy || !cam.Sees(go.transform.position)) continue;
            TextMesh mesh = go.GetComponent<TextMesh>();
            if (mesh != null && go.renderer.enabled && mesh.text.Length > 0) texts.Add(mesh.text);
            if (!go.name.StartsWith("TextField_")) continue;
            // Each glyph's object name is its character; disabled glyphs are dropped and the rest
            // ordered by local x, so children "b" at x 2 and "a" at x 1 give "ab".
            Transform[] glyphs = go.transform.Cast<Transform>()
                .Where(g => g.gameObject.renderer != null && g.gameObject.renderer.enabled)
                .OrderBy(g => g.localPosition.x).ToArray();
            if (glyphs.Length > 0) texts.Add(string.Concat(glyphs.Select(g => g.gameObject.name)));
        }
        return texts;
    }
}
