namespace com.quaretra.superstar.app.view
{
  using UnityEngine;

  /// <summary>
  /// ファンダムオブジェクトです。
  /// </summary>
  public class FandomItemObject : View
  {
    /// <summary>
    /// エクスプキャッシュです。
    /// </summary>
    public UICache ExpBase;

    /// <summary>
    /// ポイントキャッシュです。
    /// </summary>
    public UICache PointBase;

    /// <summary>
    /// エクステキストです。
    /// </summary>
    public UILabel ExpText;

    /// <summary>
    /// ポイントテキストです。
    /// </summary>
    public UILabel PointText;

    /// <summary>
    /// アイコンスプライトです。
    /// </summary>
    public UISprite IconSprite;

    /// <summary>
    /// 価格ボタンです。
    /// </summary>
    public PriceButton PriceBtn;

    /// <summary>
    /// パラメータを設定します。
    /// </summary>
    /// <param name="p">パラメータです。</param>
    public void Refresh(Params p)
    {
      // 表示は+付きです
      ExpText.text = string.Format("+ {0}", p.exp.ToCommaSeparatedString());
      PointText.text = string.Format("+ {0}", p.fandomPoint.ToCommaSeparatedString());

      // ＋の部分だけ真ん中に来るように調整しておきます
      Vector3 vExp = ExpBase.transform.localPosition;
      Vector3 vPoint = PointBase.transform.localPosition;
      Vector2 expSize = ExpText.relativeSize;
      // For example, a label width of 30 gives (46 - 30) × 0.5 - 6 = 2, so wider text moves the
      // base further left.
      vExp.x = (46.0f - expSize.x) * 0.5f - 6.0f;
      ExpBase.transform.localPosition = vExp;
      Vector2 podsSize = PointText.relativeSize;
      vPoint.x = (46.0f - podsSize.x) * 0.5f - 6.0f;
      PointBase.transform.localPosition = vPoint;

      // ボタンの文字列と価格を更新します
      PriceBtn.Label.text = p.btnStr;
      PriceBtn.PriceLabel.text = p.price.ToCommaSeparatedString();

      // 文字列は空じゃなかったら更新してあげて
      if( false == string.IsNullOrEmpty( p.iconName ) )
      {
        // An empty icon name keeps the previous sprite instead of clearing it.
        IconSprite.spriteName = p.iconName;
        IconSprite.MakePixelPerfect();
      }

      // 文字列は空じゃなかったら更新してあげて
      if( false == string.IsNullOrEmpty(p.priceIconName) )
      {
        PriceBtn.PriceIcon.sprite.spriteName = p.priceIconName;
        PriceBtn.PriceIcon.sprite.MakePixelPerfect();
      }
    }

    /// <summary>
    /// パラメーターです。
    /// </summary>
    public class Params
    {
      /// <summary>
      /// エクスペリです。
      /// </summary>
      public int exp;

      /// <summary>
      /// ファンダムポイントです。
      /// </summary>
      public int fandomPoint;

      /// <summary>
      /// 価格です。
      /// </summary>
      public int price;

      /// <summary>
      /// ボタンの文字列です。
      /// </summary>
      public string btnStr;

      /// <summary>
      /// アイコンの文字列。
      /// </summary>
      public string iconName;

      /// <summary>
      /// 価値アイコンの文字列。
      /// </summary>
      public string priceIconName;
    }
  }
}
