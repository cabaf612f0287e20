/*
 * Drives a card's visuals: photo, tier, level (either a texture or an R-card number display),
 * glow, reflection, emblem, theme name, artist name and mark. Each element's visibility property
 * first checks that the widget still exists. Setters show an element only when given a usable
 * texture or path. Callers take the reused Params or ParamsMark from GetSharedParam or
 * GetSharedParamMark, fill it, and pass it to Refresh or RefreshMark. Refresh stops animations and
 * hides everything before applying values. As an IWaitable, IsDone reports false while a visible
 * photo, emblem, theme or artist widget is not enabled.
 */
using System.Collections.Generic;
using UnityEngine;

namespace com.quaretra.superstar.app.view
{
    public class CardObject : View, IWaitable
    {
        public UITexture Photo;
        public UITexture Tier;
        public UITexture Level;
        public UINumberTexture LevelR;
        public UICache Glow;
        public UICache Reflection;
        public UITexture Emblem;
        public UITexture ThemeName;
        public UITexture ArtistName;
        public UITexture Mark;
        /// <summary>
        /// Started and stopped together by PlayAnimation.
        /// </summary>
        public UICache[] Anims;

        /// <summary>
        /// When true, SetLevelTexture does not start Anims for R cards.
        /// </summary>
        public bool IsAnimMute;

        /// <summary>
        /// Built once, from the first array passed to SetRCardNumberTextures. Later arrays are not
        /// copied into it.
        /// </summary>
        FastArray<Texture2D> LevelTextures_RCard;

        /// <summary>
        /// When nullTexture is set, Refresh shows only that photo and ignores every other field.
        /// </summary>
        public class Params : System.IDisposable
        {
            public Texture2D nullTexture;

            public TexturePath photoPath;
            public Texture2D tierTexture;
            public bool isRCard;
            public bool useGlow;
            public bool useReflection;
            public int level;
            public Texture2D[] levelTextures;
            public TexturePath emblemPath;
            public TexturePath themePath;
            public TexturePath artistPath;
            
            /// <summary>
            /// Only resets fields to defaults, so a reused instance carries nothing over from the
            /// previous card. Textures themselves are not released.
            /// </summary>
            public void Dispose()
            {
                nullTexture = null;
                
                photoPath = new TexturePath();
                tierTexture = null;
                isRCard = useGlow = useReflection = false;
                level = 0;
                levelTextures = null;
                emblemPath = new TexturePath();
                themePath = new TexturePath();
                artistPath = new TexturePath();
            }
        }
        private Params SharedParam_;
        /// <summary>
        /// Returns the same instance on every call and clears it first. Any earlier reference to it
        /// is therefore wiped too.
        /// </summary>
        public Params GetSharedParam()
        {
            if(null == SharedParam_) { return (SharedParam_ = new Params()); }
            SharedParam_.Dispose();
            return SharedParam_;
        }

        public class ParamsMark : System.IDisposable
        {
            public Texture2D equipMarkTexture;
            public Texture2D newMarkTexture;
            public Texture2D materialMarkTexture;

            public void Dispose()
            {
                equipMarkTexture = null;
                newMarkTexture = null;
                materialMarkTexture = null;
            }
        }
        private ParamsMark SharedParamMark_;
        /// <summary>
        /// Same reuse-and-clear rule as GetSharedParam, for the mark textures.
        /// </summary>
        public ParamsMark GetSharedParamMark()
        {
            if (null == SharedParamMark_) { return(SharedParamMark_ = new ParamsMark()); }
            SharedParamMark_.Dispose();
            return SharedParamMark_;
        }

        /// <summary>
        /// Unity objects convert to false when null or destroyed, so a destroyed widget reads as
        /// hidden, and setting it does nothing.
        /// </summary>
        public bool PhotoVisible
        {
            get { return Photo && Photo.gameObject && Photo.gameObject.activeSelf; }
            set { if (Photo && Photo.gameObject) Photo.gameObject.SetActive(value); }
        }
        public Texture GetPhotoTexture
        {
            get { return (Photo && Photo.gameObject) ? Photo.mainTexture : null; }
        }
        /// <summary>
        /// The photo is shown only if the path uses a download path or carries a default texture.
        /// </summary>
        public void SetPhotoTexture(TexturePath path)
        {
            PhotoVisible = path.IsUsingDownloadPath || path.DefaultTexture;
            if (PhotoVisible) Photo.SetTexture(path, false, true, null);
        }
        /// <summary>
        /// A null or destroyed texture converts to false and hides the photo. Otherwise the
        /// previous texture is cleared before assigning.
        /// </summary>
        public void SetPhotoTexture(Texture2D texture)
        {
            PhotoVisible = texture;
            if (PhotoVisible)
            {
                if (null != Photo) Photo.ClearTexture();
                Photo.mainTexture = texture;
            }
        }

        public bool TierVisible
        {
            get { return Tier && Tier.gameObject && Tier.gameObject.activeSelf; }
            set { if (Tier && Tier.gameObject) Tier.gameObject.SetActive(value); }
        }

        /// <summary>
        /// Assigning null hides the tier. Any other texture shows it.
        /// </summary>
        public Texture TierTexture
        {
            get { return (Tier && Tier.gameObject) ? Tier.mainTexture : null; }
            set
            {
                TierVisible = value;
                if (TierVisible) Tier.mainTexture = value;
            }
        }

        public bool GetLevelVisible(bool isLevelR)
        {
            if (!isLevelR)
            {
                return Level && Level.gameObject && Level.gameObject.activeSelf;
            }
            else
            {
                return LevelR && LevelR.gameObject && LevelR.gameObject.activeSelf;
            }
        }

        public void SetLevelVisible(bool isLevel, bool isLevelR)
        {
            if (Level && Level.gameObject) Level.gameObject.SetActive(isLevel);
            if (null != LevelR && LevelR.gameObject) LevelR.gameObject.SetActive(isLevelR);
        }

        /// <summary>
        /// Does nothing unless the ordinary Level widget exists, even on the R path. Ordinary
        /// levels index textures from 1: level 3 uses textures[2]. R cards put the value into the
        /// number display, and their animations start unless muted, even when level is 0.
        /// </summary>
        public void SetLevelTexture(bool isLevelR, Texture2D[] textures, int level)
        {
            if (Level && Level.gameObject)
            {
                if (!isLevelR)
                {
                    SetLevelVisible(0 < level, false);
                    if (GetLevelVisible(isLevelR))
                    {
                        Level.mainTexture = textures[level - 1];
                    }
                }
                else
                {
                    SetLevelVisible(false, 0 < level);
                    if (GetLevelVisible(isLevelR))
                    {
                        SetRCardNumberTextures(textures);
                        LevelR.Value = (uint)level;
                    }
                    if (false == IsAnimMute)	{ PlayAnimation(true); }
                }
            }
        }

        /// <summary>
        /// Set by Refresh from useReflection and cleared by Hide. ShowReflection does nothing while
        /// it is false.
        /// </summary>
        public bool IsEnabledReflection { get; private set; }

        public void ShowReflection()
        {
            if(Reflection && Reflection.gameObject && IsEnabledReflection)
                Reflection.AnimationPlayAndShow(true, true);
        }

        public void HideReflection()
        {
            if (Reflection && Reflection.gameObject)
                Reflection.AnimationPlayAndShow(false, true);
        }

        public bool EmblemVisible
        {
            get { return Emblem && Emblem.gameObject && Emblem.gameObject.activeSelf; }
            set { if (Emblem && Emblem.gameObject) Emblem.gameObject.SetActive(value); }
        }
        public Texture GetEmblemTexture
        {
            get { return (Emblem && Emblem.gameObject) ? Emblem.mainTexture : null; }
        }
        public void SetEmblemTexture(TexturePath path)
        {
            EmblemVisible = path.IsUsingDownloadPath || path.DefaultTexture;
            if (EmblemVisible) Emblem.SetTexture(path);
        }

        public bool ThemeNameVisible
        {
            get { return ThemeName && ThemeName.gameObject && ThemeName.gameObject.activeSelf; }
            set { if (ThemeName && ThemeName.gameObject) ThemeName.gameObject.SetActive(value); }
        }
        public Texture GetThemeNameTexture
        {
            get { return (ThemeName && ThemeName.gameObject) ? ThemeName.mainTexture : null; }
        }
        public void SetThemeNameTexture(TexturePath path)
        {
            ThemeNameVisible = path.IsUsingDownloadPath || path.DefaultTexture;
            if (ThemeNameVisible) ThemeName.SetTexture(path);
        }

        public bool ArtistNameVisible
        {
            get { return ArtistName && ArtistName.gameObject && ArtistName.gameObject.activeSelf; }
            set { if (ArtistName && ArtistName.gameObject) ArtistName.gameObject.SetActive(value); }
        }
        public Texture GetArtistNameTexture
        {
            get { return (ArtistName && ArtistName.gameObject) ? ArtistName.mainTexture : null; }
        }

        public void SetArtistNameTexture(TexturePath path)
        {
            ArtistNameVisible = path.IsUsingDownloadPath || path.DefaultTexture;
            if (ArtistNameVisible) ArtistName.SetTexture(path);
        }

        public bool MarkVisible
        {
            get { return Mark && Mark.gameObject && Mark.gameObject.activeSelf; }
            set { if (Mark && Mark.gameObject) Mark.gameObject.SetActive(value); }
        }
        public Texture MarkTexture
        {
            get { return (Mark && Mark.gameObject) ? Mark.mainTexture : null; }
            set
            {
                MarkVisible = value;
                if (MarkVisible) Mark.mainTexture = value;
            }
        }

        public void SetRCardNumberTextures(Texture2D[] textures)
        {
            if (null != LevelR)
            {
                if (null == LevelTextures_RCard)
                {
                    LevelTextures_RCard = new FastArray<Texture2D>(textures.Length);
                    for (int i = 0; i < textures.Length; ++i) LevelTextures_RCard.Add(textures[i]);
                }
                LevelR.SetCache(LevelTextures_RCard);
            }
        }

        /// <summary>
        /// Anims are not stopped here. Refresh calls PlayAnimation(false) before this.
        /// </summary>
        public void Hide()
        {
            PhotoVisible = false;
            TierVisible = false;
            SetLevelVisible(false, false);
            IsEnabledReflection = false;
            HideReflection();
            EmblemVisible = false;
            ThemeNameVisible = false;
            ArtistNameVisible = false;
            MarkVisible = false;
            if (Glow && Glow.gameObject) Glow.gameObject.SetActive(false);
        }

        /// <summary>
        /// Order matters: animations stop and everything is hidden first, so elements not set by
        /// this call cannot keep values from the previous card. When nullTexture is set, only that
        /// placeholder photo is shown. Glow is shown again only when useGlow is set.
        /// </summary>
        public void Refresh(Params p)
        {
            if (null == p) return;
            PlayAnimation(false);
            Hide();
            if (null != p.nullTexture)
            {
                SetPhotoTexture(p.nullTexture);
            }
            else
            {
                SetPhotoTexture(p.photoPath);
                TierTexture = p.tierTexture;
                // For R cards this may start Anims again after the stop at the top of Refresh.
                SetLevelTexture(p.isRCard, p.levelTextures, p.level);
                IsEnabledReflection = p.useReflection;
                if (Glow && Glow.gameObject) Glow.gameObject.SetActive(p.useGlow);
                SetEmblemTexture(p.emblemPath);
                SetThemeNameTexture(p.themePath);
                SetArtistNameTexture(p.artistPath);
            }
        }

        /// <summary>
        /// p must not be null. Mark priority is equip, then material, then new, so only one mark
        /// shows. With none set the mark stays hidden.
        /// </summary>
        public void RefreshMark(ParamsMark p)
        {
            MarkVisible = false;
            if (Mark && Mark.gameObject)
            {
                if (p.equipMarkTexture) { MarkTexture = p.equipMarkTexture; }
                else if (p.materialMarkTexture) { MarkTexture = p.materialMarkTexture; }
                else if (p.newMarkTexture) { MarkTexture = p.newMarkTexture; }
            }
        }

        public void PlayAnimation(bool play)
        {
            if (null != Anims)
            {
                for (int i = 0; i < Anims.Length; ++i) if (Anims[i] && Anims[i].gameObject) Anims[i].AnimationPlayAndShow(play, true);
            }
        }

        /// <summary>
        /// A destroyed or inactive card breaks out of the loop and counts as done. Otherwise it is
        /// done once every visible texture widget is enabled.
        /// </summary>
        public bool IsDone
        {
            get
            {
                do {
                    if (!this || !gameObject || !gameObject.activeSelf) break;
                    if (PhotoVisible && !Photo.enabled) return false;
                    if (EmblemVisible && !Emblem.enabled) return false;
                    if (ThemeNameVisible && !ThemeName.enabled) return false;
                    if (ArtistNameVisible && !ArtistName.enabled) return false;
                } while (false);

                return true;
            }
        }
    }
}
