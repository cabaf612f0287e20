namespace com.quaretra.superstar.app.view
{
  using UnityEngine;
  using com.quaretra.superstar.client.model.type;

  /// <summary>
  /// ジェムオブジェクトビューです。
  /// </summary>
  public class GemObject : View
  {
    /// <summary>
    /// ジェムアクションです。
    /// </summary>
    public enum GEM_ACTION {
      /// <summary>
      /// 無し
      /// </summary>
      None,

      /// <summary>
      /// 開
      /// </summary>
      Open,

      /// <summary>
      /// 消費
      /// </summary>
      Consume,
      
      /// <summary>
      /// 閉
      /// </summary>
      Close
    };

    /// <summary>
    /// ベースです。
    /// </summary>
    public UICache Base;

    /// <summary>
    /// ジェム宝石の開のアニメーションクリップです。
    /// </summary>
    public AnimationClip GemOpenAnimClip;

    /// <summary>
    /// ジェム宝石の閉のアニメーションクリップです。
    /// </summary>
    public AnimationClip GemCloseAnimClip;

    /// <summary>
    /// ジェム宝石の消費アニメーションクリップです。
    /// </summary>
    public AnimationClip GemConsumeAnimClip;

    /// <summary>
    /// トランスキャッシュです。
    /// </summary>
    public UICache Trans;

    /// <summary>
    /// 等級ラベルです。
    /// </summary>
    public UILabel Grade;

    /// <summary>
    /// スコアラベルです。
    /// </summary>
    public UILabel Score;

    /// <summary>
    /// パラメータをセットしてリフレッシュします。
    /// </summary>
    /// <param name="action">アクションです。</param>
    /// <param name="show">表示するかどうかです。</param>
    /// <param name="count">数です。</param>
    /// <param name="score">スコアです。</param>
    public void Refresh(GEM_ACTION action, bool show, string count, int score)
    {
      // アニメーションしてなければ
      if (!Base.animation.isPlaying)
      {
        // Actions are ignored while the base animation is still playing, so an Open, Close or
        // Consume request that arrives mid-animation is dropped; the labels below still update.
        switch (action)
        {
          case GEM_ACTION.Open:
          // The object is made active before playing, since a clip cannot play on an inactive
          // object.
          gameObject.SetActive(true);
          Base.ChangeAnimByClip(GemOpenAnimClip);
          // Sampling straight after starting applies the first frame immediately, so the gem does
          // not show its old pose for a frame.
          Base.animation.ForcePlay(true);
          Base.animation.Sample();
          break;

          case GEM_ACTION.Close:
          gameObject.SetActive(true);
          Base.ChangeAnimByClip(GemCloseAnimClip);
          Base.animation.ForcePlay(true);
          Base.animation.Sample();
          break;

          // Unlike Open and Close, Consume does not activate the object, so it only has a visible
          // effect if the gem is already shown.
          case GEM_ACTION.Consume:
          Base.ChangeAnimByClip(GemConsumeAnimClip);
          Base.animation.ForcePlay(true);
          Base.animation.Sample();
          break;

          // アイドルなら
          case GEM_ACTION.None:
          // アクティブを更新します
          Trans.gameObject.SetActive(show);
          break;
        }
      }

      // 回数を更新します
      Grade.text = count;

      // スコアを更新します
      Score.text = string.Format("+ {0}", score.ToCommaSeparatedString());
    }
  }
}
