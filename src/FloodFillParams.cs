/*
 * Holds the settings for one flood fill: a colour, a player index, whether a user triggered it, a
 * round counter and a step offset. Both setParams overloads reset the round and offset to zero. A
 * player index of -1 marks the object as unset, so clear only changes that index and leaves the
 * other values in place.
 */
using UnityEngine;

public class FloodFillParams
{
    private int color = 0;
    /// <summary>
    /// -1 means no fill is pending; isSet tests for it.
    /// </summary>
    private int playerIdx = -1;
    private int floodRound = 0;
    private bool triggeredByUser = false;
    private int stepOffset = 0;

    public FloodFillParams()
    {

    }

    public void setParams (int color, int playerIdx, bool triggeredByUser) {
       this.color = color;
       this.playerIdx = playerIdx;
       this.triggeredByUser = triggeredByUser;
       floodRound = 0;
       stepOffset = 0;
    }
	
	/// <summary>
	/// Copies only colour, player and trigger flag, so the source's round and offset are not
	/// carried over.
	/// </summary>
	public void setParams (FloodFillParams newParams) {
       color = newParams.getColor();
       playerIdx = newParams.getPlayerIdx();
       triggeredByUser = newParams.getTriggeredByUser();
       floodRound = 0;
       stepOffset = 0;
    }
    
    public void setFloodRound (int round) {
       floodRound = round;
    }
    
    public int getFloodRound () {
       return floodRound;
    }
    
    public int getColor () {
       return color;
    }
    
    public int getPlayerIdx () {
       return playerIdx;
    }
    
    public bool getTriggeredByUser () {
       return triggeredByUser;
    }
    
    public bool isSet () {
        return ( playerIdx != -1 );
    }

    public void setStepOffset (int stepOffset) {
        this.stepOffset = stepOffset;
    }

    public int getStepOffset () {
        return stepOffset;
    }
	
	public void clear () {
		playerIdx = -1;
	}
}
