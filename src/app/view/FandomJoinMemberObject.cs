namespace com.quaretra.superstar.app.view
{
  using UnityEngine;

  /// <summary>
  /// ファンダムメンバーのオブジェクトです。
  /// </summary>
  public class FandomJoinMemberObject : View
  {
    /// <summary>
    /// ナンバーカウントです。
    /// </summary>
    public UILabel NumberCount;

    /// <summary>
    /// プロファイルフォルダです。
    /// </summary>
    public Profile Profile;

    /// <summary>
    /// ニックネームラベルです。
    /// </summary>
    public UILabel Nickname;

    /// <summary>
    /// 承認キャッシュです。
    /// </summary>
    public UICache BtnAccept;

    /// <summary>
    /// 却下キャッシュです。
    /// </summary>
    public UICache BtnDenied;

    /// <summary>
    /// パラメータを設定します。
    /// </summary>
    /// <param name="p">パラメータです。</param>
    public void Refresh(Params p)
    {
      // ナンバーを更新
      NumberCount.text = p.numberCount.ToString();

      // プロフィールを更新
      this.Profile.UpdateFace(p.profilePath);
      this.Profile.UpdateMark(p.isMark);

      // ニックネームラベルを更新
      Nickname.text = p.nickname;
    }

    /// <summary>
    /// イベントを設定します。
    /// </summary>
    /// <param name="target">対象です。</param>
    public void SettingEvent(GameObject target)
    {
      // OnAcceptイベントを設定します
      UIButtonMessage acp = BtnAccept.transform.GetComponent<UIButtonMessage>();
      // Tapping sends OnAccept or OnDenied to target, so target must have methods with those
      // names.
      acp.target = target;
      acp.functionName = "OnAccept";

      // OnDeniedイベントを設定します
      UIButtonMessage dny = BtnDenied.transform.GetComponent<UIButtonMessage>();
      dny.target = target;
      dny.functionName = "OnDenied";
    }

    /// <summary>
    /// パラメーターです。
    /// </summary>
    public class Params
    {
      /// <summary>
      /// ナンバーの数です。
      /// </summary>
      public int numberCount;

      /// <summary>
      /// プロフィールのテクスチャパスです。
      /// </summary>
      public TexturePath profilePath;

      /// <summary>
      /// マークなら
      /// </summary>
      public bool isMark;

      /// <summary>
      /// ニックネームです。
      /// </summary>
      public string nickname;
    }
  }
}
