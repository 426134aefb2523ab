/*
 * Makes a clickable GUI element that swaps its atlas mesh to show idle, pressed and disabled
 * looks. It also builds two scale clips that grow the button on press and shrink it back on
 * release, and can loop an idle clip while "shaking" is set. Awake prepares the mesh through
 * GUIElement's MyAwake and then enables the button; Start builds the clips in Init. Unity mouse
 * events drive OnMouseDown and OnMouseUpCustom. OnClick plays a sound and forwards the clicked
 * object to the single callback stored by SetOnClickCallback.
 */
using System;
using UnityEngine;

public class GUIButton : GUIElement {

    /// <summary>
    /// Receives the GameObject that was clicked, so one handler can serve many buttons and tell
    /// them apart.
    /// </summary>
    public delegate void OnClickCallback(GameObject clickedComponent);

    /// <summary>
    /// When false, OnMouseDown and OnMouseUpCustom skip the buttonDown and buttonUp scale clips;
    /// the mesh swaps still happen.
    /// </summary>
    public bool mouseDownAnimation = true;
    /// <summary>
    /// Scale on mouse down
    /// </summary>
    protected const float SCALE_ON_MOUSE_DOWN = 1.2f;

    /// <summary>
    /// Time to scale on mouse down
    /// </summary>
    protected const float SCALE_TIME = 0.1f;

    /// <summary>
    /// Mesh indexes for atlas buttons, passed to SetSharedMeshId, which looks them up in
    /// GUIElement's textureAtlas.
    /// </summary>
    private const int IDLE = 0;

    private const int DOWN = 1;

    private const int DISABLED = 3;

    // Basic variables for no atlas buttons
    private const int NO_ATLAS_IDLE = 2;

    private const int NO_ATLAS_DOWN = 3;

    private const int NO_ATLAS_DISABLED = 0;

    /// <summary>
    /// Toggled by toggleInactive; only picks the disabled-looking mesh on release, and unlike
    /// disabled it neither blocks presses nor turns off the collider.
    /// </summary>
    protected bool inactive;

    /// <summary>
    /// Set by Disable and Enable; blocks the mesh swaps in the mouse handlers, while Disable also
    /// turns the collider off.
    /// </summary>
    protected bool disabled;

    /// <summary>
    /// Captured once in Init and baked into both clips, so later changes to localScale are not
    /// reflected in the press animation.
    /// </summary>
    protected Vector3 originalScale;

    /// <summary>
    /// While true, OnClick still plays the press sound but does not call the callback.
    /// </summary>
    protected bool isSliding;
    

    /// <summary>
    /// On click - method of object with observer role in "observer pattern".
    /// </summary>
    protected OnClickCallback onClickCallback;
    /// <summary>
    /// Makes Init start an idle clip and makes OnMouseUpCustom queue it again after the release
    /// animation.
    /// </summary>
    public bool shaking;

    public bool PlayMouseDownAnimation
    {
        set
        {
            mouseDownAnimation = value;
        }
        
        get
        {
            return mouseDownAnimation;
        }
    }

    private void Start() {
        this.Init();
    }

    /// <summary>
    /// base.Init reads halfWidth and applies alignment first, then the clips are built from the
    /// aligned object's current scale.
    /// </summary>
    protected override void Init() {
        base.Init();
        inactive = false;
        
        // Base function for on click effect
        if (animation == null)
        {
            // Ensures the animation used below exists, since every later line dereferences it.
            gameObject.AddComponent("Animation");
        }
        // Stops the component from starting a clip by itself, so clips play only when these
        // methods ask.
        animation.playAutomatically = false;
        originalScale = this.transform.localScale;

        // Example: with scale (1,1,1), buttonDown eases each axis from 1 to 1.2 over 0.1 s and
        // buttonUp eases from 1.2 back to 1.
        AnimationCurve scaleCurveX = AnimationCurve.EaseInOut(0.0f, this.originalScale.x,
                SCALE_TIME, this.originalScale.x * SCALE_ON_MOUSE_DOWN);
        AnimationCurve scaleCurveY = AnimationCurve.EaseInOut(0.0f, this.originalScale.y,
                SCALE_TIME, this.originalScale.y * SCALE_ON_MOUSE_DOWN);
        AnimationCurve scaleCurveZ = AnimationCurve.EaseInOut(0.0f, this.originalScale.z,
                SCALE_TIME, this.originalScale.z * SCALE_ON_MOUSE_DOWN);
        AnimationClip clipDown = new AnimationClip();
        // An empty path targets this object's own Transform, not a child.
        clipDown.SetCurve(string.Empty, typeof(Transform), "localScale.x", scaleCurveX);
        clipDown.SetCurve(string.Empty, typeof(Transform), "localScale.y", scaleCurveY);
        clipDown.SetCurve(string.Empty, typeof(Transform), "localScale.z", scaleCurveZ);
        animation.AddClip(clipDown, "buttonDown");

        AnimationCurve scaleCurveX2 = AnimationCurve.EaseInOut(0.0f, this.originalScale.x * SCALE_ON_MOUSE_DOWN,
                SCALE_TIME, this.originalScale.x);
        AnimationCurve scaleCurveY2 = AnimationCurve.EaseInOut(0.0f, this.originalScale.y * SCALE_ON_MOUSE_DOWN,
                SCALE_TIME, this.originalScale.y);
        AnimationCurve scaleCurveZ2 = AnimationCurve.EaseInOut(0.0f, this.originalScale.z * SCALE_ON_MOUSE_DOWN,
                SCALE_TIME, this.originalScale.z);
        AnimationClip clipUp = new AnimationClip();
        clipUp.SetCurve(string.Empty, typeof(Transform), "localScale.x", scaleCurveX2);
        clipUp.SetCurve(string.Empty, typeof(Transform), "localScale.y", scaleCurveY2);
        clipUp.SetCurve(string.Empty, typeof(Transform), "localScale.z", scaleCurveZ2);
        animation.AddClip(clipUp, "buttonUp");
        
        // The idle clip is chosen by priority: an own MissionExtraAnimation, then a ShopButton
        // clip for the object named GUI_Button_Shop, then MissionSelectAnimation.
        if (shaking) {
            if (animation["MissionExtraAnimation"] != null)
            {
                // A random start time between 0 and 100 s offsets each button's phase, so buttons
                // using the same clip do not move in step.
                animation["MissionExtraAnimation"].time = UnityEngine.Random.Range(0.0f, 100.0f);
                animation.Play("MissionExtraAnimation");
            } else if (name.Equals("GUI_Button_Shop"))
            {
                // Shop button copies the "ShopButton" clip from the shared ScriptContainer object
                // if it has none of its own. Each lookup is checked because the container or clip
                // may be absent, in which case no idle animation plays; the second check covers
                // both an own clip and a borrowed one.
                if (animation["ShopButton"] == null)
                {
                    GameObject scriptContainer = GameObject.Find("ScriptContainer");
                    if (scriptContainer != null)
                    {
                        if (scriptContainer.animation != null)
                        {
                            if (scriptContainer.animation["ShopButton"] != null)
                            {
                                AnimationClip clip = scriptContainer.animation["ShopButton"].clip;
                                if (clip != null)
                                {
                                    animation.AddClip(clip, "ShopButton");
                                }
                            }
                        }
                    }
                }
                if (animation["ShopButton"] != null)
                {
                    animation.Play("ShopButton");
                }
            } else
            {
                // Same borrowing as for the shop button: the clip is copied from ScriptContainer
                // only when it is missing, and each lookup may come back empty.
                if (animation["MissionSelectAnimation"] == null)
                {
                    GameObject scriptContainer = GameObject.Find("ScriptContainer");
                    if (scriptContainer != null)
                    {
                        if (scriptContainer.animation != null)
                        {
                            if (scriptContainer.animation["MissionSelectAnimation"] != null)
                            {
                                AnimationClip clip = scriptContainer.animation["MissionSelectAnimation"].clip;
                                if (clip != null)
                                {
                                    animation.AddClip(clip, "MissionSelectAnimation");
                                }
                            }
                        }
                    }
                }
                if (animation["MissionSelectAnimation"] != null)
                {
                    animation["MissionSelectAnimation"].time = UnityEngine.Random.Range(0.0f, 100.0f);
                    animation.Play("MissionSelectAnimation");
                }
            }
        }
    }

    /// <summary>
    /// MyAwake must run before Enable because Enable calls SetSharedMeshId, which needs the
    /// meshFilter and textureAtlas that MyAwake sets.
    /// </summary>
    private void Awake() {
        MyAwake();
        this.Enable();
    }

	private void Update () {
    }

    /// <summary>
    /// Sets the on click callback.
    /// </summary>
    /// <param name='_callback'>
    /// The on-click-callback.
    /// </param>
    public void SetOnClickCallback(OnClickCallback _callback) {
        this.onClickCallback = _callback;
    }

    /// <summary>
    /// Plays the button sound and calls the on-click-callback
    /// unless the button is being slid.
    /// </summary>
    public virtual void OnClick(GameObject clickedComponent) {
        // The sound plays even when the callback is skipped because the button is sliding or has
        // no callback.
        AudioManager.playSFX(AudioManager.SoundEffects.BUTTON_PRESS);
        if ((this.onClickCallback != null) && (!isSliding)) {
            this.onClickCallback(clickedComponent);
        }
    }

    /// <summary>
    /// This function is called when user holds mouse button
    /// </summary>
    public virtual void OnMouseDown() {
        // Disable also turns off the collider, so this check covers a disabled button that still
        // receives the event.
        if (!disabled) {
            if (this.useAtlas) {
                this.SetSharedMeshId(DOWN);
            } else {
                this.SetSharedMeshId(NO_ATLAS_DOWN);
            }

            if (mouseDownAnimation) {
                // Animation.Play stops other clips on the same layer, so any idle clip stops here
                // and is queued again on release.
                animation.Play("buttonDown");
            }
        }
    }

    /// <summary>
    /// This function is called when user releases mouse button on button
    /// </summary>
    public virtual void OnMouseUpCustom() {
        // Restores the idle mesh, or the disabled-looking one for an inactive button; the
        // scale-back clip and the requeue below run even when disabled.
        if (disabled == false) {
            if (!this.inactive) {
                if (this.useAtlas) {
                    this.SetSharedMeshId(IDLE);
                } else {
                    this.SetSharedMeshId(NO_ATLAS_IDLE);
                }
            } else {
                if (this.useAtlas) {
                    this.SetSharedMeshId(DISABLED);
                } else {
                    this.SetSharedMeshId(NO_ATLAS_DISABLED);
                }
            }

        }

        if (mouseDownAnimation) {
            animation.Play("buttonUp");
        }
        if (shaking) {
            if (animation["MissionExtraAnimation"] != null)
            {
                // PlayQueued starts the idle clip only after buttonUp finishes, so the shrink is
                // not cut off.
                animation.PlayQueued("MissionExtraAnimation");
            } else if (name.Equals("GUI_Button_Shop"))
            {
                animation.PlayQueued("ShopButton");
            } else {
                animation.PlayQueued("MissionSelectAnimation");
            }
        }
    }

    /// <summary>
    /// Set by the owner of the button during a drag so that releasing the drag does not count as a
    /// click.
    /// </summary>
    public void setIsSliding(bool isSliding)
    {
        this.isSliding = isSliding;
    }
    
    /// <summary>
    /// Toggles the button inactive
    /// </summary>
    public void toggleInactive() {
        // Changes only the look and the inactive flag; disabled and the collider stay as they
        // were.
        this.inactive = !this.inactive;
        if (!this.inactive) {
            if (this.useAtlas) {
                this.SetSharedMeshId(IDLE);
            } else {
                this.SetSharedMeshId(NO_ATLAS_IDLE);
            }
        } else {
            if (this.useAtlas) {
                this.SetSharedMeshId(DISABLED);
            } else {
                this.SetSharedMeshId(NO_ATLAS_DISABLED);
            }
        }
    }

    /// <summary>
    /// Disables the button
    /// </summary>
    public void Disable() {
        disabled = true;
        Collider collider = GetComponent<Collider>();
        if (collider != null) {
            collider.enabled = false;
        }
        if (useAtlas) {
            SetSharedMeshId(DISABLED);
        } else {
            SetSharedMeshId(NO_ATLAS_DISABLED);
        }
    }

    /// <summary>
    /// Enables the button
    /// </summary>
    public void Enable() {
        // Always shows the idle mesh, even when the button is inactive.
        disabled = false;
        Collider collider = GetComponent<Collider>();
        if (collider != null) {
            collider.enabled = true;
        }
        if (useAtlas) {
            SetSharedMeshId(IDLE);
        } else {
            SetSharedMeshId(NO_ATLAS_IDLE);
        }
    }

    /// <summary>
    /// Return if button is disabled
    /// </summary>
    public bool IsDisabled() {
        return disabled;
    }

    /// <summary>
    /// Returns true if button is active
    /// </summary>
    public bool IsActive() {
        // Reflects only the inactive flag; a disabled button can still report true.
        return !this.inactive;
    }

}
