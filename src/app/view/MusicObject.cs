/*
 * Shows one song entry: album art, group and song names, difficulty stars and a coloured select
 * frame. Refresh always sets the album texture, and unless locked it also shows the text parts and
 * fills names, colours and stars from a Params. GetSharedParam hands out one reused Params per
 * object. IsDone reports the object as still loading while it is active and its Album is disabled,
 * so callers can wait on it. SelectWithoutAnimation jumps Base's animation to its final frame.
 */
namespace com.quaretra.superstar.app.view
{
  using System;
  using UnityEngine;
  using com.quaretra.superstar.client.model.type;

  /// <summary>
  /// 楽曲オブジェクトビューです。
  /// </summary>
  public class MusicObject : View, IWaitable
  {
    /// <summary>
    /// ベースです。
    /// </summary>
    public UICache Base;

    /// <summary>
    /// ボックスです。
    /// </summary>
    public UICache Box;

    /// <summary>
    /// フィルです。
    /// </summary>
    public UICache Fill;

    /// <summary>
    /// バーです。
    /// </summary>
    public UICache Bar;

    /// <summary>
    /// スターベースです。
    /// </summary>
    public UICache[] StarBases;

    /// <summary>
    /// スターです。
    /// </summary>
    public UICache[] Stars;

    /// <summary>
    /// ラインです。
    /// </summary>
    public UICache Line;

    /// <summary>
    /// アルバムです。
    /// </summary>
    public UITexture Album;

    /// <summary>
    /// 団体名ラベルです。
    /// </summary>
    public UILabel GroupName;

    /// <summary>
    /// 楽曲名ラベルです。
    /// </summary>
    public UILabel MusicName;

    /// <summary>
    /// 選択箱です。
    /// </summary>
    public UICache Select;

    // 共有パラメータ
    private Params SharedParam_;

    /// <summary>
    /// 共有パラメータを取得します。
    /// </summary>
    /// <returns>共有パラメータが返ります。</returns>
    public Params GetSharedParam()
    {
      // Always returns the same instance, cleared after the first call, so earlier holders see
      // their values reset.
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
    /// 非表示にします。
    /// </summary>
    public void Hide()
    {
      // Hide and Show switch only these six parts; Album, stars, Select and Base keep their state.
      Box.gameObject.SetActive(false);
      Fill.gameObject.SetActive(false);
      Bar.gameObject.SetActive(false);
      Line.gameObject.SetActive(false);
      GroupName.gameObject.SetActive(false);
      MusicName.gameObject.SetActive(false);
    }

    /// <summary>
    /// 表示します。
    /// </summary>
    public void Show()
    {
      Box.gameObject.SetActive(true);
      Fill.gameObject.SetActive(true);
      Bar.gameObject.SetActive(true);
      Line.gameObject.SetActive(true);
      GroupName.gameObject.SetActive(true);
      MusicName.gameObject.SetActive(true);
    }

    /// <summary>
    /// アルバムのアルファ値
    /// </summary>
    public float AlbumAlpha
    {
      get
      {
        // Unity's boolean check makes a missing Album read as alpha 1 and ignores writes.
        if(this.Album && this.Album.gameObject)
        {
          return this.Album.alpha;
        }
        return 1;
      }
      set
      {
        if (this.Album && this.Album.gameObject)
        {
          this.Album.alpha = value;
        }
      }
    }

    /// <summary>
    /// パラメータをセットしてリフレッシュします。
    /// </summary>
    /// <param name="p">パラメータです。</param>
    public void Refresh(Params p, bool isLocked = false)
    {
      // The album texture is set even when locked; a locked call skips Show and the name, colour
      // and star updates, leaving whatever an earlier Refresh or Hide left behind.
      Album.SetTexture(p.albumPath, false, true);
      if (!isLocked)
      {
        Show();
        Fill.sprite.color = p.bgColor;
        GroupName.text = p.groupName;
        GroupName.color = p.fontColor;
        MusicName.text = p.musicName;
        MusicName.color = p.fontColor;
        UpdateStar(p.starCount, p.difficult);
      }

      Select.gameObject.SetActive(false);
      // Grade 2 shows the select frame in RGB 0,255,60 and grade 3 in 255,0,170; grades 0, 1 or
      // any other value leave it hidden.
      switch (p.memberGrade)
      {
        case 0:
        case 1:
        break;

        case 2:
        Select.gameObject.SetActive(true);
        Select.sprite.color = SSColor.Convert(000, 255, 060);
        break;

        case 3:
        Select.gameObject.SetActive(true);
        Select.sprite.color = SSColor.Convert(255, 000, 170);
        break;
      }
    }

    /// <summary>
    /// スターを更新します。
    /// </summary>
    /// <param name="starCount">スターの数です。</param>
    /// <param name="difficult">難易度ナンバーです。</param>
    private void UpdateStar(int starCount, int difficult)
    {
      // Example: with five stars, starCount 3 and difficult 2, stars 0 to 2 show sprite "star_2"
      // and stars 3 and 4 are hidden. A starCount of zero or less hides them all.
      for (int i = 0; i < Stars.Length; i++)
      {
        Stars[i].gameObject.SetActive(false);
        if (i < starCount)
        {
          Stars[i].gameObject.SetActive(true);
          Stars[i].sprite.spriteName = string.Format("star_{0}", difficult);
        }
      }
    }

    /// <summary>
    /// スターを非表示にします。
    /// </summary>
    public void HideStars()
    {
      // Hides every star without touching the difficulty sprite names.
      for (int i = 0; i < Stars.Length; i++)
      {
        Stars[i].gameObject.SetActive(false);
      }
    }

    /// <summary>
    /// アニメーション無しで選択されたときの状態にします
    /// </summary>
    public void SelectWithoutAnimation()
    {
      // Builds the default animation state first if it is missing, since the next line needs it.
      if (null == Base.defaultAnimState)
      {
        Base.Rebuild( Base.gameObject ? true : false );
      }
      // アニメーションを最後まで送って
      Base.defaultAnimState.normalizedTime = 1.0f;
      // Sampling at normalized time 1 applies the final pose; Stop then keeps the animation from
      // playing on.
      Base.animation.Sample();

      // アニメーションを停止します
      Base.animation.Stop();
    }

    /// <summary>
    /// 非同期処理が終了しているかどうかを取得します。
    /// </summary>
    /// <returns>非同期処理が終了しているならtrue、さもなくばfalseです。</returns>
    public bool IsDone
    {
      get
      {
        // An inactive or destroyed object counts as done, so waiting on it ends.
        if (this && gameObject && gameObject.activeSelf)
        {
          // アルバムが無効なら
          if (!Album.enabled)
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
      /// アルバムテクスチャパスです。
      /// </summary>
      public TexturePath albumPath;

      /// <summary>
      /// 背景色です。
      /// </summary>
      public Color bgColor;

      /// <summary>
      /// フォント色です。
      /// </summary>
      public Color fontColor;

      /// <summary>
      /// 楽曲名です。
      /// </summary>
      public string musicName;

      /// <summary>
      /// 団体名です。
      /// </summary>
      public string groupName;

      /// <summary>
      /// スターの数です。
      /// </summary>
      public int starCount;

      /// <summary>
      /// 難易度です。
      /// </summary>
      public int difficult;

      /// <summary>
      /// メンバーのグレードです。
      /// </summary>
      public int memberGrade;

      /// <summary>
      /// パラメータをクリアします。
      /// </summary>
      public void Dispose()
      {
        // Resets every field to its default so a reused Params carries no earlier song.
        albumPath = default(TexturePath);
        bgColor = default(Color);
        fontColor = default(Color);
        musicName = null;
        groupName = null;
        starCount = 0;
        difficult = 0;
        memberGrade = 0;
      }
    }
  }
}
