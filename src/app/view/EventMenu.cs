/*
 * Drives one event entry in a menu: a label plus three sprites (select circle, ing line, fuzzy
 * glow) whose visibility and colours come from three flags. Refresh copies the flags from a Param
 * into fields and calls updateState, which shows either the ing line or the select circle and
 * picks colours. onSelect later reads the same stored fields to redraw the entry in its selected
 * form, so Refresh should run before it.
 */
namespace com.quaretra.superstar.app.view
{
  using System;
  using com.quaretra.superstar.client.model.type;
  using UnityEngine;

  public class EventMenu : View
  {
    public UILabel Msg;
    public UISprite select;
    public UISprite ing;
    public UISprite fuzzy;

    /// <summary>
    /// 開催中かどうか
    /// </summary>
    private bool isIng;

    /// <summary>
    /// 報酬を受け取れるか
    /// </summary>
    private bool isReceipt;

    /// <summary>
    /// 全回収済み
    /// </summary>
    private bool isAllGet;

    /// <summary>
    /// All three YELLOW_* fields share one value and both PURPGE_* fields share another;
    /// updateState and onSelect choose among them by which sprite they colour.
    /// </summary>
    private Color YELLOW_LINE = SSColor.Convert(255, 255, 0, 255);
    private Color YELLOW_CIRCLE = SSColor.Convert(255, 255, 0, 255);
    private Color YELLOW_FUZZY = SSColor.Convert(255, 255, 0, 255);
    private Color PURPGE_LINE = SSColor.Convert(228, 0, 127, 255);
    private Color PURPGE_CIRCLE = SSColor.Convert(228, 0, 127, 255);
    private Color GRAY_CIRCLE = SSColor.Convert(160, 160, 160, 255);
    private Color TEXT_WHITE = SSColor.Convert(255, 255, 255, 255);
    private Color TEXT_BLACK = SSColor.Convert(000, 000, 000, 255);

    /// <summary>
    /// Starts with only the label visible; the sprites stay hidden until Refresh or onSelect
    /// decides which to show.
    /// </summary>
    private void Awake()
    {
      this.Msg.gameObject.SetActive(true);
      this.select.gameObject.SetActive(false);
      this.ing.gameObject.SetActive(false);
      this.fuzzy.gameObject.SetActive(false);
    }

    public void Refresh(Param p)
    {
      this.Msg.text = p.eventName;
      // The flags are stored before updateState because it reads only these fields, and onSelect
      // reuses them later.
      this.isIng = p.ing;
      this.isReceipt = p.receipt;
      this.isAllGet = p.allGet;
      this.updateState();
    }

    public void onSelect()
    {
      // Ignores isIng. Receipt gives a YELLOW circle, glow and black text; otherwise white text
      // with a GRAY circle when all is collected, else PURPGE. With no Refresh yet, every flag is
      // false, which gives a PURPGE circle.
      this.ing.gameObject.SetActive(false);
      this.fuzzy.gameObject.SetActive(false);
      this.select.gameObject.SetActive(true);

      if (this.isReceipt)
      {
        this.Msg.color = TEXT_BLACK;
        this.select.color = YELLOW_CIRCLE;
        this.fuzzy.gameObject.SetActive(true);
        this.fuzzy.color = YELLOW_FUZZY;
      }
      else
      {
        this.Msg.color = TEXT_WHITE;
        if (this.isAllGet)
        {
          this.select.color = GRAY_CIRCLE;
        }
        else
        {
          this.select.color = PURPGE_CIRCLE;
        }
      }
    }

    //----------------------------------------
    // 以下private
    //----------------------------------------
    private void updateState()
    {
      // Resets to the default of ing shown and the others hidden, so each branch below only
      // changes what differs from it.
      this.select.gameObject.SetActive(false);
      this.ing.gameObject.SetActive(true);
      this.fuzzy.gameObject.SetActive(false);

      // Example: receipt with ing gives a yellow line and glow with white text; receipt without
      // ing gives a yellow circle and black text; no receipt gives white text with a PURPGE line
      // only while ing is set and allGet is not, else a GRAY circle.
      if (this.isReceipt)
      {
        if (this.isIng)
        {
          this.ing.color = YELLOW_LINE;
          this.fuzzy.gameObject.SetActive(true);
          this.fuzzy.color = YELLOW_FUZZY;
          this.Msg.color = TEXT_WHITE;
        }
        else
        {
          this.ing.gameObject.SetActive(false);
          this.select.gameObject.SetActive(true);
          this.select.color = YELLOW_CIRCLE;
          this.Msg.color = TEXT_BLACK;
        }
      }
      else
      {
        this.Msg.color = TEXT_WHITE;
        if (this.isIng)
        {
          if (this.isAllGet)
          {
            this.ing.gameObject.SetActive(false);
            this.select.gameObject.SetActive(true);
            this.select.color = GRAY_CIRCLE;
          }
          else
          {
            this.ing.color = PURPGE_LINE;
          }
        }
        else
        {
          this.ing.gameObject.SetActive(false);
          this.select.gameObject.SetActive(true);
          this.select.color = GRAY_CIRCLE;
        }
      }
    }

    //----------------------------------------
    // 以下public subclass
    //----------------------------------------
    public class Param : IDisposable
    {
      public string eventName;
      public bool ing;
      public bool receipt;
      public bool allGet;

      /// <summary>
      /// Clears every field so one Param can be reused without carrying old values.
      /// </summary>
      public void Dispose()
      {
        this.eventName = null;
        this.ing = false;
        this.receipt = false;
        this.allGet = false;
      }
    }


  }
}
