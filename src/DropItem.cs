using UnityEngine;

/// <summary>
/// An item a monster dropped on a lane. It flies under gravity and comes to rest at its launch height. The player taps it to hand it to the lane's hero.
/// </summary>
public class DropItem : MonoBehaviour
{
    private const float GRAVITY = 40f;

    private Item item_;
    private int lineIndex_;
    private Vector3 velocity_;
    private float groundY_;
    private bool flying_;
    private bool stopReserved_;

    public Item cItem { get { return item_; } }

    public void Set(Item item, int lineIndex)
    {
        item_ = item;
        lineIndex_ = lineIndex;
    }

    public void SetVelocity(Vector3 velocity)
    {
        velocity_ = velocity;
        groundY_ = transform.position.y;
        flying_ = true;
    }

    public void ReserveStopCollision()
    {
        stopReserved_ = true;
    }

    private void Update()
    {
        if (!flying_) return;

        velocity_.y -= GRAVITY * Time.deltaTime;
        Vector3 pos = transform.position + velocity_ * Time.deltaTime;
        if (pos.y <= groundY_ && velocity_.y < 0f)
        {
            pos.y = groundY_;
            // It bounces back at half speed until the bounce is too small or a stop is reserved.
            flying_ = !stopReserved_ && 2f < -velocity_.y;
            velocity_ = new Vector3(velocity_.x, -velocity_.y * 0.5f, velocity_.z);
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
