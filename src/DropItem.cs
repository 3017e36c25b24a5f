using UnityEngine;

/// <summary>
/// An item a monster dropped on a lane. Launched, it flies under gravity and comes to rest when it
/// falls back to where its stop was reserved. The player taps it to hand it to the lane's hero.
/// </summary>
public class DropItem : MonoBehaviour
{
    private static readonly float GRAVITY = 40f;

    private Item item_;
    private int lineIndex_;
    private Vector3 velocity_;
    private float stopY_;
    private bool flying_;

    public Item cItem { get { return item_; } }

    public void Set(Item item, int lineIndex)
    {
        item_ = item;
        lineIndex_ = lineIndex;
    }

    public void SetVelocity(Vector3 velocity)
    {
        velocity_ = velocity;
        flying_ = true;
    }

    public void ReserveStopCollision()
    {
        stopY_ = transform.position.y;
    }

    private void Update()
    {
        if (!flying_) return;

        velocity_.y -= GRAVITY * Time.deltaTime;
        Vector3 pos = transform.position + velocity_ * Time.deltaTime;
        if (pos.y <= stopY_ && velocity_.y < 0f)
        {
            pos.y = stopY_;
            flying_ = false;
        }
        transform.position = pos;
    }

    public void TouchItem()
    {
        GameHero hero = PlayManager.SP.GetLiveHeroInLine(lineIndex_) as GameHero;
        if (hero == null) return;

        hero.AcquireItem(item_);
        Destroy(gameObject);
    }
}
