/*
 * Shows one message row with type icon, subject, sender and a live countdown to its expiry. Init
 * supplies the unit texts, Refresh fills the row, and while the message is not yet expired it
 * queues a coroutine that rewrites the remaining time each frame. RefreshId and IsDestroy let that
 * coroutine stop when the row is refreshed again or destroyed. At expiry, on either path, the
 * receipt and delete buttons are hidden and the Expired label replaces the countdown.
 */
namespace com.quaretra.superstar.app.view 
{
  using System;
  using System.Collections;
  using UnityEngine;

  public class MessageObject : View
  {
    public UITexture Effect;
    public UICache Box;
    public UICache Type;
    public UILabel Subject;
    public UILabel Sender;
    public UILabel RemainingTime;
    public UILabel Expired;
    public UICache ReceiptBase;
    public UICache ReceiptSprite;
    public UICache DeleteBase;
    public UICache DeleteSprite;
    private string DaysText;
    private string HoursText;
    private string MinutesText;
    private string SecondsText;
    /// <summary>
    /// SharedParam_ holds the one Params handed out by GetSharedParam; RefreshId counts Refresh
    /// calls so older countdowns can tell they were replaced.
    /// </summary>
    private Params SharedParam_;
    private bool IsDestroy;
    private int RefreshId;

    public Params GetSharedParam()
    {
      // Always returns the same instance, cleared by Dispose after the first call, so a caller
      // still holding it sees its values wiped.
      if (SharedParam_ == null)
      {
        // 初回のみ生成して参照を残します
        return SharedParam_ = new Params();
      }

      // 生成済みの場合はパラメータをクリアします
      SharedParam_.Dispose();
      return SharedParam_;
    }

    public bool IsExpire
    {
      // The two labels are switched opposite each other; reading the value reports only whether
      // Expired is active.
      set
      {
        RemainingTime.gameObject.SetActive(!value);
        Expired.gameObject.SetActive(value);
      }
      get
      {
        return Expired.gameObject.activeSelf;
      }
    }

    public void Init(
      string daysText,
      string hoursText,
      string minutesText,
      string secondsText,
      string expiredText)
    {
      // Until Init runs these texts are null, which string.Format renders as empty in the
      // countdown.
      DaysText = daysText;
      HoursText = hoursText;
      MinutesText = minutesText;
      SecondsText = secondsText;
      Expired.text = expiredText;
    }

    public void Refresh(Params p)
    {
      RefreshId++;
      Box.gameObject.SetActive(p.isOdd);
      // A type outside 0 to 3 leaves the sprite name from the previous refresh.
      switch (p.type)
      {
        case 0:
        Type.sprite.spriteName = "type_card";
        break;
        case 1:
        Type.sprite.spriteName = "type_notice";
        break;
        case 2:
        Type.sprite.spriteName = "type_event";
        break;
        case 3:
        Type.sprite.spriteName = "type_user";
        break;
      }
      Type.sprite.MakePixelPerfect();
      Subject.text = p.subject;
      Sender.text = p.sender;

      // Exactly one of the two buttons is shown: receipt when isReceipt is set, delete otherwise.
      ReceiptBase.gameObject.SetActive(false);
      DeleteBase.gameObject.SetActive(false);
      if (p.isReceipt)
      {
        ReceiptBase.gameObject.SetActive(true);
      }
      else
      {
        DeleteBase.gameObject.SetActive(true);
      }

      DateTime now = p.timeFunc();
      if (now < p.expiredTime)
      {
        int refreshId = RefreshId;
        // The countdown cancels when the object is gone, OnDestroy has run, or a later Refresh has
        // raised RefreshId past the captured value.
        CancellableSignal signal = new CancellableSignal(
          () => null == this || IsDestroy || refreshId != RefreshId, null, 1);
        CoroutineTaskManager.AddTask(RemainingTimeTask(signal, p));
      }
      else
      {
        DisabledMessage();
        RemainingTime.gameObject.SetActive(false);
        Expired.gameObject.SetActive(true);
      }
    }

    /// <summary>
    /// 受信時間タスクを取得します。
    /// </summary>
    /// <param name="signal">キャンセルシグナルです。</param>
    /// <param name="p">パラメータです。</param>
    /// <returns>受信時間タスクが返ります。</returns>
    private IEnumerator RemainingTimeTask(CancellableSignal signal, Params p)
    {
      var wfef = new WaitForEndOfFrame();
      RemainingTime.gameObject.SetActive(true);
      Expired.gameObject.SetActive(false);
      DateTime now;
      do
      {
        // 現在UTC時間を取得します
        now = p.timeFunc();
        TimeSpan remainingTime = p.expiredTime - now;
        // Example: 1 day 3 hours left shows "1" plus DaysText; 2 hours 5 minutes shows hours and
        // minutes; under an hour shows minutes and seconds.
        if (0 < remainingTime.Days)
        {
          RemainingTime.text = string.Format("{0}{1}", remainingTime.Days, DaysText);
        }
        else if (0 < remainingTime.Hours)
        {
          RemainingTime.text = string.Format("{0}{1} {2}{3}", 
            remainingTime.Hours, HoursText, 
            remainingTime.Minutes, MinutesText);
        }
        else
        {
          RemainingTime.text = string.Format("{0}{1} {2}{3}", 
            remainingTime.Minutes, MinutesText, 
            remainingTime.Seconds, SecondsText);
        }

        // 1フレーム待機して
        yield return wfef;

        // キャンセルされたなら終了
        if (CancellableSignal.IsCanceled(signal))
        {
          yield break;
        }
      }
      while (now < p.expiredTime);

      // Reached once timeFunc reports a time at or past expiredTime; this mirrors the expired
      // branch in Refresh.
      DisabledMessage();
      RemainingTime.gameObject.SetActive(false);
      Expired.gameObject.SetActive(true);
    }
    /// <summary>
    /// メッセージを無効化します。
    /// </summary>
    private void DisabledMessage()
    {
      Effect.enabled = false;

      ReceiptBase.gameObject.SetActive(false);
      DeleteBase.gameObject.SetActive(false);
    }

    /// <summary>
    /// Read by the cancel check so a pending countdown stops after the row is destroyed.
    /// </summary>
    private void OnDestroy()
    {
      IsDestroy = true;
    }

    /// <summary>
    /// パラメーターです。
    /// </summary>
    public class Params : IDisposable
    {
      public bool isOdd;
      public int type;
      public string subject;
      public string sender;
      public bool isReceipt;
      public DateTime expiredTime;
      public Func<DateTime> timeFunc;

      public void Dispose()
      {
        isOdd = false;
        type = 0;
        subject = null;
        sender = null;
        isReceipt = false;
        timeFunc = null;
        expiredTime = default(DateTime);
      }
    }
  }
}
