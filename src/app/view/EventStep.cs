/*
 * Draws one step of an event list: a check mark, a description, a progress gauge and a reward.
 * Refresh picks text and gauge colours from a state code and decides whether the reward's box
 * collider is on. It then builds a new EventReward.Param from the same fields and passes it on, so
 * the reward is redrawn on every call.
 */
namespace com.quaretra.superstar.app.view 
{
  using System;
  using UnityEngine;
  using com.quaretra.superstar.app.control;
  using com.quaretra.superstar.client.model.type;

  public class EventStep : View
  {
    public GameObject check;
    public EventReward gift;
    public UILabel list_msg;
    public UIFrameAnimationGauge event_bar;
    public UIDynamicSprite front;
    public UISprite back;

    /// <summary>
    /// The yellow and PURPGE front colours carry alpha 120; the PURPGE back is a light gray of 205.
    /// </summary>
    private Color YELLOW_GAUGE_FRONT = SSColor.Convert(255, 255, 0, 120); // 黄色120
    private Color YELLOW_GAUGE_BACK = SSColor.Convert(255, 255, 0, 255); // 黄色
    private Color PURPGE_GAUGE_FRONT = SSColor.Convert(228, 0, 127, 120); // 紫120
    private Color PURPGE_GAUGE_BACK = SSColor.Convert(205, 205, 205, 255); // 灰色
    private Color GRAY_GAUGE_FRONT = SSColor.Convert(160, 160, 160, 255); // 灰色
    private Color GRAY_GAUGE_BACK = SSColor.Convert(160, 160, 160, 255); // 灰色



    private void Awake()
    {
    }

    public void Refresh(Param p)
    {

        if (p.IsTake)
        {
            this.check.gameObject.SetActive(true);
        }
        else
        {
            this.check.gameObject.SetActive(false);
        }

        // コレクションし終わっていなかったら文字は白です
        this.gift.colorGroup.Color = SSColor.Convert(255, 255, 255, 255);
        // The gift colour was set to opaque white just above, so states 0 and 1 undo the dimming
        // left by an earlier state 2. A state outside 0 to 2 keeps the text and gauge colours of
        // the previous call.
        if (p.state == 0)
        {
            this.list_msg.text = p.stepDesc;
            this.front.color = PURPGE_GAUGE_FRONT;
            this.back.color = PURPGE_GAUGE_BACK;

            // Only a GIFT_BOX reward gets its collider enabled in states 0 and 1.
            this.gift.textureBoxCllider.enabled = (p.giftType == IconType.GIFT_BOX);
        }
        else if (p.state == 1)
        {
            this.list_msg.text = LocaleControl.GetString(LocaleCodes.EVENT_REWARD_RECEIPT_TEXT);
            this.front.color = YELLOW_GAUGE_FRONT;
            this.back.color = YELLOW_GAUGE_BACK;
            this.gift.textureBoxCllider.enabled = (p.giftType == IconType.GIFT_BOX);
        }
        else if (p.state == 2)
        {

            this.list_msg.text = LocaleControl.GetString(LocaleCodes.EVENT_REWARD_COMPLETE_TEXT);
            this.front.color = GRAY_GAUGE_FRONT;
            this.back.color = GRAY_GAUGE_BACK;
            // Completed steps dim the reward to alpha 70 and switch its collider off whatever the
            // gift type.
            this.gift.colorGroup.Color = SSColor.Convert(255, 255, 255, 70);
            this.gift.textureBoxCllider.enabled = false;
        }

        this.event_bar.Value = p.progress;
        // EventReward.Refresh does not set colorGroup, so the colour chosen above stays in place
        // after this call.
        EventReward.Param param = new EventReward.Param();
        param.giftType = p.giftType;
        param.giftCount = p.giftCount;
        param.texturePath = p.texturePath;
        this.gift.Refresh(param);

        return;
    }

    //----------------------------------------
    // 以下public subclass
    //----------------------------------------
    public class Param : IDisposable
    {
      public bool IsTake;
      public string stepDesc;
      public short state;
      public float progress;
      public IconType giftType;
      public string   giftCount;
      public TexturePath texturePath;

      /// <summary>
      /// Resets every field so the Param can be filled again.
      /// </summary>
      public void Dispose()
      {
        this.IsTake = false;
        this.stepDesc = null;
        this.state = 0;
        this.progress = 0;
        this.giftType = IconType.NORMAL;
        this.giftCount = null;
        this.texturePath = default(TexturePath);
      }
    }
  }

}
