/*
 * Shows the world record and the player's own record for a song. Each Update method fills a
 * profile face, a tier colour, a team mark, a nickname and a score, which appears in either the
 * numeric label or the text label. ShowLoadingWorldRecord hides the world record and shows a
 * spinner. Update rotates that spinner every frame until UpdateWorldRecord hides it again. Params
 * come from GetSharedParam, which clears and reuses one instance.
 */
using System;
using UnityEngine;

namespace com.quaretra.superstar.app.view.selectmusic
{
    public class SelectMusicRecord : View
    {
        public class Param : IDisposable
        {
            // ニックネーム
            public String nickname;

            // スコア表示フラグ。true:スコア表示 / false:文言表示
            public bool isNumberScore;

            // ランク付きのスコア or ランク外（記録なし）以外の文字列
            public String score;

            // 顔マーク
            public TexturePath facePath;
            // チームマーク
            public bool isMark;

            // 記録リストの移行ボタンボタン
            public bool btnEnabled;

            public Param()
            {
            }

            public void Dispose()
            {
                // 引数の初期化
                nickname = null;
                score = null;

                facePath = new TexturePath();
                isMark = false;

                btnEnabled = false;
            }
        }

        public UIButton Button;

        // 世界記録
        public UICache WorldBase;
        public Profile WorldProfile;
        public UILabel WorldNickName;
        public UILabel WorldNumberScore;     // 数値スコア
        public UILabel WorldNoRecordScore;   // ハイフン含む記録
        public UICache WorldRecordLoading;      // 世界記録ロード中表示
        /// <summary>
        /// Degrees subtracted from the spinner angle each frame, so the rotation speed depends on
        /// the frame rate.
        /// </summary>
        public float WorldRecordLoadingSpeed = 10f;     // ロード中表示
        /// <summary>
        /// Current spinner angle. Update keeps it wrapped, and it is reset to 0 when loading
        /// starts.
        /// </summary>
        private float WorldRecordLoadingAngle = 0f;

        // 自分記録
        public UICache MyBase;
        public Profile MyProfile;
        public UILabel MyNickName;
        public UILabel MyNumberScore;       // 数値スコア
        public UILabel MyNoRecordScore;     // ハイフン含む記録

        Param SharedParam_ = null;

        public SelectMusicRecord()
            : base()
        {
        }

        void Awake()
        {
            // The spinner starts hidden, so Update leaves it alone until loading is requested.
            this.WorldRecordLoading.gameObject.SetActive(false);

            AddView("rank", WorldProfile);
            AddView("rank", MyProfile);
        }

        // 世界記録取得のロード中表示
        public void ShowLoadingWorldRecord()
        {
            // UpdateWorldRecord must follow to bring the world record back. The spinner restarts
            // from 0 degrees.
            this.WorldBase.gameObject.SetActive(false);

            this.WorldRecordLoading.gameObject.SetActive(true);

            //世界記録ローディング
            Quaternion rot = Quaternion.identity;
            rot.eulerAngles = new Vector3(0, 0, 0);
            this.WorldRecordLoading.transform.localRotation = rot;
            this.WorldRecordLoadingAngle = 0;
        }

        void Update()
        {
            if (WorldRecordLoading.gameObject.activeSelf)
            {
                // With speed 10 the angle goes 0, then -10 wrapped to 350, then 340, and keeps
                // falling while it stays non-negative.
                this.WorldRecordLoadingAngle -= WorldRecordLoadingSpeed;
                if (this.WorldRecordLoadingAngle < 0)
                    this.WorldRecordLoadingAngle += 360;
                Quaternion rot = Quaternion.identity;
                rot.eulerAngles = new Vector3(0, 0, this.WorldRecordLoadingAngle);
                this.WorldRecordLoading.transform.localRotation = rot;
            }
        }


        public Param GetSharedParam()
        {
            if (SharedParam_ == null)
            {
                return (SharedParam_ = new Param());
            }
            else
            {
                SharedParam_.Dispose();
                return SharedParam_;
            }
        }

        // 世界記録表示
        public void UpdateWorldRecord(Param p)
        {
            // Hides the spinner and shows the world panel. World entries use RGB_255_241_0 for
            // tier, name and score, while the player's tier is white.
            WorldBase.gameObject.SetActive(true);

            WorldRecordLoading.gameObject.SetActive(false);

            // ユーザ基本情報
            WorldProfile.UpdateFace(p.facePath);
            WorldProfile.UpdateTier(SSColor.RGB_255_241_0);
            WorldProfile.UpdateMark(p.isMark);
            WorldNickName.text = p.nickname;
            WorldNickName.color = SSColor.RGB_255_241_0;

            // 楽曲情報の文字列表示
            WorldNumberScore.gameObject.SetActive(false);
            WorldNoRecordScore.gameObject.SetActive(false);

            // スコア値表示
            if (p.isNumberScore)
            {
                WorldNumberScore.gameObject.SetActive(true);
                WorldNumberScore.text = p.score;
                WorldNumberScore.color = SSColor.RGB_255_241_0;
            }
            else
            {
                WorldNoRecordScore.gameObject.SetActive(true);
                WorldNoRecordScore.text = p.score;
                WorldNoRecordScore.color = SSColor.RGB_255_241_0;
            }
        }

        // 自分記録表示
        public void UpdateMyRecord(Param p)
        {
            // ユーザ基本情報
            MyProfile.UpdateFace(p.facePath);
            // Same flow as the world record, but with a white tier and the labels' existing
            // colours, and no spinner or base toggling.
            MyProfile.UpdateTier(Color.white);
            MyProfile.UpdateMark(p.isMark);
            MyNickName.text = p.nickname;

            // 楽曲情報の文字列表示
            MyNumberScore.gameObject.SetActive(false);
            MyNoRecordScore.gameObject.SetActive(false);

            // スコア値表示
            if (p.isNumberScore)
            {
                MyNumberScore.gameObject.SetActive(true);
                MyNumberScore.text = p.score;
            }
            else
            {
                MyNoRecordScore.gameObject.SetActive(true);
                MyNoRecordScore.text = p.score;
            }
        }
    }

}
