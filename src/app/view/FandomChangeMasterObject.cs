namespace com.quaretra.superstar.app.view
{
  using UnityEngine;

  /// <summary>
  /// ファンダム変更幹部オブジェクトです。
  /// </summary>
  public class FandomChangeMasterObject : View
  {
    /// <summary>
    /// プロファイルフォルダです。
    /// </summary>
    public Profile Profile;

    /// <summary>
    /// ロールラベルです。
    /// </summary>
    public UILabel Role;

    /// <summary>
    /// ニックネームラベルです。
    /// </summary>
    public UILabel Nickname;

    /// <summary>
    /// スコアラベルです。
    /// </summary>
    public UILabel Score;

    /// <summary>
    /// 選択ボタンキャッシュです。
    /// </summary>
    public UICache BtnSelect;

    /// <summary>
    /// 選択ボタンテキストラベルです。
    /// </summary>
    public UILabel BtnSelectText;

    /// <summary>
    /// 選択解除ボタンキャッシュです。
    /// </summary>
    public UICache BtnDselect;

    /// <summary>
    /// 選択解除ボタンテキストラベルです。
    /// </summary>
    public UILabel BtnDselectText;

    /// <summary>
    /// パラメータを設定します。
    /// </summary>
    /// <param name="p">パラメータです。</param>
    public void Refresh(Params p)
    {
      // プロフィールを更新
      this.Profile.UpdateFace(p.profilePath);
      // Only the select button is shown on refresh, while the deselect button starts hidden even
      // though its text is set.
      this.Profile.UpdateMark(p.isMark);

      // ロールラベルを更新
      Role.text = p.roleText;

      // ニックネームラベルを更新
      Nickname.text = p.nickname;

      // スコアを更新します
      Score.text = p.score.ToCommaSeparatedString();

      // 選択を更新
      BtnSelect.gameObject.SetActive(true);
      BtnSelectText.text = p.btnSelectText;

      // 解除ボタンを更新
      BtnDselect.gameObject.SetActive(false);
      BtnDselectText.text = p.btnDselectText;
    }

    /// <summary>
    /// イベントを設定します。
    /// </summary>
    /// <param name="target">対象です。</param>
    public void SettingEvent(GameObject target)
    {
      // OnSelectイベントを設定します
      UIButtonMessage select = BtnSelect.transform.GetComponent<UIButtonMessage>();
      // Taps are sent as UIButtonMessage calls to OnSelect or OnDselect on target, so target must
      // have methods with those names.
      select.target = target;
      select.functionName = "OnSelect";

      // OnDselectイベントを設定します
      UIButtonMessage dselect = BtnDselect.transform.GetComponent<UIButtonMessage>();
      dselect.target = target;
      dselect.functionName = "OnDselect";

    }

    /// <summary>
    /// パラメーターです。
    /// </summary>
    public class Params
    {
      /// <summary>
      /// プロフィールのテクスチャパスです。
      /// </summary>
      public TexturePath profilePath;

      /// <summary>
      /// マークなら
      /// </summary>
      public bool isMark;

      /// <summary>
      /// ロールラベルです。
      /// </summary>
      public string roleText;

      /// <summary>
      /// ニックネームです。
      /// </summary>
      public string nickname;

      /// <summary>
      /// スコアです。
      /// </summary>
      public int score;

      /// <summary>
      /// 選択ボタンの文字列です。
      /// </summary>
      public string btnSelectText;

      /// <summary>
      /// 解除ボタンの文字列です。
      /// </summary>
      public string btnDselectText;
    }
  }
}
