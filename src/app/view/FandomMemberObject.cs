namespace com.quaretra.superstar.app.view
{
  using UnityEngine;

  /// <summary>
  /// ファンダムメンバーのオブジェクトです。
  /// </summary>
  public class FandomMemberObject : View
  {
    /// <summary>
    /// 選択箱です。
    /// </summary>
    public UICache SelectBox;

    /// <summary>
    /// ナンバーマスターです。
    /// </summary>
    public UICache NumberMaster;
    
    /// <summary>
    /// ナンバースタッフです。
    /// </summary>
    public UICache NumberStaff;

    /// <summary>
    /// ナンバーカウントテキストです。
    /// </summary>
    public UILabel NumberCount;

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
    /// 選任ボタンキャッシュです。
    /// </summary>
    public UICache BtnAppoint;

    /// <summary>
    /// 解任ボタンキャッシュです。
    /// </summary>
    public UICache BtnDismissal;

    /// <summary>
    /// 脱退ボタンキャッシュです。
    /// </summary>
    public UICache BtnLeave;

    /// <summary>
    /// 追放ボタンキャッシュです。
    /// </summary>
    public UICache BtnBan;

    /// <summary>
    /// パラメータを設定します。
    /// </summary>
    /// <param name="p">パラメータです。</param>
    public void Refresh(Params p)
    {
      // 選択箱を表示
      SelectBox.gameObject.SetActive(p.isMe);

      // ナンバーを非表示
      NumberMaster.gameObject.SetActive(false);
      // All number badges are hidden first; role 0 shows the count, role 1 the staff badge, and
      // role 2 the master badge, while any other role shows none.
      NumberStaff.gameObject.SetActive(false);
      NumberCount.gameObject.SetActive(false);

      // ロールに応じて更新
      switch (p.role)
      {
        case 0:
        // ナンバーカウントを表示
        NumberCount.gameObject.SetActive(true);
        NumberCount.text = p.numberCount.ToString();
        break;

        case 1:
        // ナンバースタッフを表示
        NumberStaff.gameObject.SetActive(true);
        break;

        case 2:
        // ナンバーマスターを表示
        NumberMaster.gameObject.SetActive(true);
        break;
      }

      // プロフィールを更新
      this.Profile.UpdateFace(p.profilePath);
      this.Profile.UpdateMark(p.isMark);

      // ロールラベルを更新
      Role.text = p.roleText;

      // ニックネームラベルを更新
      Nickname.text = p.nickname;

      // スコアを更新
      Score.text = p.score.ToCommaSeparatedString();

      // 選任を更新
      BtnAppoint.gameObject.SetActive(p.isAppoint);

      // 解任を更新
      BtnDismissal.gameObject.SetActive(p.isDismissal);

      // 脱退を更新
      BtnLeave.gameObject.SetActive(p.isLeave);

      // 追放を更新
      BtnBan.gameObject.SetActive(p.isBan);
    }

    /// <summary>
    /// イベントを設定します。
    /// </summary>
    /// <param name="target">対象です。</param>
    public void SettingEvent(GameObject target)
    {
      // OnAppointイベントを設定します
      UIButtonMessage appoint = BtnAppoint.transform.GetComponent<UIButtonMessage>();
      // Each button sends a message by name to target, so target needs OnAppoint, OnDismissal,
      // OnLeave and OnBan.
      appoint.target = target;
      appoint.functionName = "OnAppoint";

      // OnDismissalイベントを設定します
      UIButtonMessage dismissal = BtnDismissal.transform.GetComponent<UIButtonMessage>();
      dismissal.target = target;
      dismissal.functionName = "OnDismissal";

      // OnLeaveイベントを設定します
      UIButtonMessage leave = BtnLeave.transform.GetComponent<UIButtonMessage>();
      leave.target = target;
      leave.functionName = "OnLeave";

      // OnBanイベントを設定します
      UIButtonMessage ban = BtnBan.transform.GetComponent<UIButtonMessage>();
      ban.target = target;
      ban.functionName = "OnBan";
    }

    /// <summary>
    /// パラメーターです。
    /// </summary>
    public class Params
    {
      /// <summary>
      /// 自分なら
      /// </summary>
      public bool isMe;

      /// <summary>
      /// ロールです。
      /// </summary>
      public int role;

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
      /// 選任なら
      /// </summary>
      public bool isAppoint;

      /// <summary>
      /// 解任なら
      /// </summary>
      public bool isDismissal;

      /// <summary>
      /// 脱退なら
      /// </summary>
      public bool isLeave;

      /// <summary>
      /// 追放なら
      /// </summary>
      public bool isBan;
    }
  }

}
