namespace com.quaretra.superstar.app.view
{
  using System;
  using com.quaretra.superstar.client.model.type;
  using UnityEngine;

  /// <summary>
  /// ランキングオブジェクトビューです。
  /// </summary>
  public class RankingObject : View, IWaitable
  {
    /// <summary>
    /// ボックスタイプです。
    /// </summary>
    public enum BOX_TYPE
    {
      /// <summary>
      /// なし
      /// </summary>
      None,
      /// <summary>
      /// 自分
      /// </summary>
      Me,
      /// <summary>
      /// 昇格
      /// </summary>
      Promote,

      /// <summary>
      /// 降格
      /// </summary>
      Degrade
    };

    /// <summary>
    /// メダルタイプです。
    /// </summary>
    public enum MEDAL_TYPE
    {
      /// <summary>
      /// ゴールド勲章
      /// </summary>
      Gold,

      /// <summary>
      /// シルバー勲章
      /// </summary>
      Silver,

      /// <summary>
      /// ブロンズ勲章
      /// </summary>
      Bronze,

      /// <summary>
      /// 勲章の数
      /// </summary>
      Count
    };

    /// <summary>
    /// 順位ラベルです。
    /// </summary>
    public UILabel Count;

    /// <summary>
    /// メダルキャッシュです。
    /// </summary>
    public UICache Medal;

    /// <summary>
    /// エンブレムテクスチャです。
    /// </summary>
    public UITexture Emblem;

    /// <summary>
    /// プロファイルフォルダです。
    /// </summary>
    public Profile Profile;

    /// <summary>
    /// ニックネームラベルです。
    /// </summary>
    public UILabel NickName;

    /// <summary>
    /// 数値スコアラベルです。
    /// </summary>
    public UILabel NumberScore;

    /// <summary>
    /// 文字列スコアラベルです。
    /// </summary>
    public UILabel NoRecordScore;

    /// <summary>
    /// カードです。
    /// </summary>
    public CardObject Card;

    /// <summary>
    /// 選択ボックスキャッシュです。
    /// </summary>
    public UICache SelectedBox;

    // 共有パラメータ
    private Params SharedParam_;

    /// <summary>
    /// 共有パラメータを取得します。
    /// </summary>
    /// <returns>共有パラメータが返ります。</returns>
    public Params GetSharedParam()
    {
      // The same Params instance is reused for every call, so a caller must finish with the
      // previous one before asking again; later calls reset its fields through Dispose.
      if (SharedParam_ == null)
      {
        // 初回のみ生成して参照を残します
        return SharedParam_ = new Params();
      }
      // 生成済みの場合はパラメータをクリアします
      SharedParam_.Dispose();
      return SharedParam_;
    }

    /// <summary>
    /// パラメータをセットしてリフレッシュします。
    /// </summary>
    /// <param name="p">パラメータです。</param>
    public void Refresh(Params p, BOX_TYPE boxType = BOX_TYPE.None)
    {
      // 情報部分を更新します
      UpdateInfo(p);

      // ナンバー部分を更新します
      UpdateNumber(p);

      // 選択箱を更新します
      UpdateSelectedBox(boxType, p.isMe);
    }

    /// <summary>
    /// ナンバーを更新します。
    /// </summary>
    /// <param name="p">パラメータです。</param>
    protected void UpdateNumber(Params p)
    {
      // ナンバーを消しておきます
      Count.gameObject.SetActive(false);
      // Both number views are hidden first so that exactly one of them ends up active for any
      // rank.
      Medal.gameObject.SetActive(false);

      // ナンバーが３未満なら勲章
      if (p.rank < 3)
      {
        Medal.gameObject.SetActive(true);
        // Rank is zero-based, so ranks 0, 1 and 2 map to sprites ranking_0 to ranking_2 and take
        // the medal instead of a number.
        Medal.sprite.spriteName = string.Format("ranking_{0}", p.rank);
      }
      else
      {
        Count.gameObject.SetActive(true);
        // Shown ranks are one-based, so a rank of 3 is displayed as 4.
        Count.text = (p.rank + 1).ToString();
      }
    }

    /// <summary>
    /// 情報を更新します。
    /// </summary>
    /// <param name="p">パラメータです。</param>
    protected void UpdateInfo(Params p)
    {
      this.Profile.UpdateFace(p.profilePath);
      this.Profile.UpdateMark(p.isMark);
      NickName.text = p.nickname;
      Card.Refresh(p.cardParams);
      Emblem.SetTexture(p.emblemPath, true, true);

      // スコアを更新
      NumberScore.gameObject.SetActive(false);
      // Only one of the two score labels is shown; the score string goes to whichever one matches
      // isNumberScore.
      NoRecordScore.gameObject.SetActive(false);
      if (p.isNumberScore)
      {
        NumberScore.gameObject.SetActive(true);
        NumberScore.text = p.score;
      }
      else
      {
        NoRecordScore.gameObject.SetActive(true);
        NoRecordScore.text = p.score;
      }
    }

    /// <summary>
    /// 選択箱を更新します。
    /// </summary>
    /// <param name="isMe">自分です。</param>
    protected void UpdateSelectedBox(bool isMe)
    {
      UpdateSelectedBox(BOX_TYPE.None, isMe);
    }

    /// <summary>
    /// 選択箱を更新します。
    /// </summary>
    /// <param name="boxType">ボックスタイプです。</param>
    /// <param name="isMe">自分です。</param>
    protected void UpdateSelectedBox(BOX_TYPE boxType, bool isMe)
    {
      // SelectedBox may be left unassigned on some prefabs, so the box logic is skipped entirely
      // in that case.
      if(null != SelectedBox && SelectedBox.gameObject)
      {
        SelectedBox.gameObject.SetActive(false);
        if (boxType == BOX_TYPE.Promote)
        {
          SelectedBox.gameObject.SetActive(true);
          SelectedBox.sprite.color = SSColor.RGB_251_199_0;
        }
        else if (boxType == BOX_TYPE.Degrade)
        {
          SelectedBox.gameObject.SetActive(true);
          SelectedBox.sprite.color = SSColor.RGB_0_183_238;
        }
        // This check runs after the promote and degrade colours, so the player's own row always
        // gets the pink colour, even when it also falls in a promote or degrade band.
        if (isMe)
        {
          SelectedBox.gameObject.SetActive(true);
          SelectedBox.sprite.color = SSColor.RGB_255_0_190;
        }
      }
    }

    /// <summary>
    /// 非同期処理が終了しているかどうかを取得します。
    /// </summary>
    /// <returns>非同期処理が終了しているならtrue、さもなくばfalseです。</returns>
    public bool IsDone
    {
      get
      {
        // An inactive or destroyed row counts as done, so a waiter is never held up by rows that
        // are not being shown.
        if (this && gameObject && gameObject.activeSelf)
        {
          // エンブレムが無効なら
          if (!Emblem.enabled)
          {
            // 処理中なのでfalseを返します
            return false;
          }
          // プロフィールが処理中なら中断
          if (!Profile.IsDone)
          {
            // 処理中なのでfalseを返します
            return false;
          }
          // カードが処理中なら中断
          if (!Card.IsDone)
          {
            // 処理中なのでfalseを返します
            return false;
          }
        }
        return true;
      }
    }

    /// <summary>
    /// パラメーターです。
    /// </summary>
    public class Params : IDisposable
    {
      /// <summary>
      /// この順位の人が自分なら
      /// </summary>
      public bool isMe;

      /// <summary>
      /// 順位です。
      /// </summary>
      public long rank;

      /// <summary>
      /// エンブレムのテクスチャパスです。
      /// </summary>
      public TexturePath emblemPath;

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

      /// <summary>
      /// 数値スコアかどうか。
      /// </summary>
      public bool isNumberScore;

      /// <summary>
      /// スコアです。
      /// </summary>
      public string score;

      /// <summary>
      /// カードパラメーターです。
      /// </summary>
      public CardObject.Params cardParams;

      /// <summary>
      /// パラメータをクリアします。
      /// </summary>
      public void Dispose()
      {
        isMe = false;
        rank = 0;
        emblemPath = default(TexturePath);
        profilePath = default(TexturePath);
        isMark = false;
        nickname = null;
        isNumberScore = false;
        score = null;
        cardParams = null;
      }
    }
  }
}
