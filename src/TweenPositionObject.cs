/*
 * Moves a target transform's x and y through three configured points while keeping its z. playInit
 * snaps the target to fromPosition, and startEvent records where it currently is. playOpen and
 * playClose then ease from that recorded point toward stayPosition or toPosition, using the base
 * class's timeCount and playData. isLocal chooses local or world coordinates for every read and
 * write.
 */
using UnityEngine;

public class TweenPositionObject : TweenObjectBase
{
    [SerializeField]

    private Vector2 fromPosition;

    public Vector2 FromPosition
    {
        get { return fromPosition; }
        set { fromPosition = value; }
    }

    [SerializeField]
    private Vector2 stayPosition;

    public Vector2 StayPosition
    {
        get { return stayPosition; }
        set { stayPosition = value; }
    }

    [SerializeField]
    private Vector2 toPosition;

    public Vector2 ToPosition
    {
        get { return toPosition; }
        set { toPosition = value; }
    }
    [SerializeField]
    private bool isLocal;

    /// <summary>
    /// Eased from in both open and close, so motion starts wherever the target was when startEvent
    /// ran, not necessarily at fromPosition.
    /// </summary>
    private Vector2 tweenStartPosition;

    protected override void playInit()
    {
        if (isLocal) {
            // z is copied back from the target so depth is kept.
            target.localPosition = new Vector3(fromPosition.x, fromPosition.y, target.localPosition.z);
        } else {
            target.position = new Vector3(fromPosition.x, fromPosition.y, target.position.z);
        }
    }

    protected override void startEvent()
    {
        if (isLocal) {
            tweenStartPosition = new Vector2(target.localPosition.x, target.localPosition.y);
        } else {
            tweenStartPosition = new Vector2(target.position.x, target.position.y);
        }
    }

    protected override void playOpen()
    {
        updatePosition(stayPosition);
    }

    protected override void playClose()
    {
        updatePosition(toPosition);
    }

    protected override void playStay()
    {
        
    }

    private void updatePosition(Vector2 destinationPosition)
    {
        // Each axis is eased separately with the same time and ease settings.
        float positionX = TweenCalculationFormula.easingFromType(tweenStartPosition.x, destinationPosition.x, timeCount, playData.EaseTime, playData.EaseType);
        float positionY = TweenCalculationFormula.easingFromType(tweenStartPosition.y, destinationPosition.y, timeCount, playData.EaseTime, playData.EaseType);
        // A NaN on either axis skips the frame, leaving the target where it was.
        if (!float.IsNaN(positionX) && !float.IsNaN(positionY)) {
            if (isLocal) {
                target.localPosition = new Vector3(positionX, positionY, target.localPosition.z);
            } else {
                target.position = new Vector3(positionX, positionY, target.position.z);
            }
        }
    }
}
