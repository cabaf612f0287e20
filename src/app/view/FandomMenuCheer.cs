namespace com.quaretra.superstar.app.view
{
  using System;
  using System.Collections.Generic;
  using UnityEngine;

  /// <summary>
  /// ファンダムの応援メニューです。
  /// </summary>
  public class FandomMenuCheer : View
  {
    /// <summary>
    /// 情報ラベルです。
    /// </summary>
    public UILabel InfoText;

    /// <summary>
    /// カウントラベルです。
    /// </summary>
    public UILabel CountText;

    /// <summary>
    /// オブジェクトリストです。
    /// </summary>
    public List<FandomItemObject> Items;

    /// <summary>
    /// パラメータをセットしてリフレッシュします。
    /// </summary>
    /// <param name="p">パラメータです。</param>
    public void Refresh(Params p)
    {
      // テキスト情報を更新
      InfoText.text = p.infoStr;
      CountText.text = p.countStr;

      // オブジェクトを更新
      for (int i = 0; i < Items.Count; i++)
      {
        FandomItemObject item = Items[i];
        // The callback is asked for each slot by index, and a null result leaves that item showing
        // its previous contents.
        FandomItemObject.Params param = p.refreshCallback(i);
        if (null != param)
        {
          item.Refresh(param);
        }
      }
    }

    /// <summary>
    /// パラメーターです。
    /// </summary>
    public class Params
    {
      /// <summary>
      /// 情報ラベルです。
      /// </summary>
      public string infoStr;

      /// <summary>
      /// カウントラベルです。
      /// </summary>
      public string countStr;

      /// <summary>
      /// リフレッシュコールバックです。
      /// </summary>
      public Func<int, FandomItemObject.Params> refreshCallback;
    }
  }
}
