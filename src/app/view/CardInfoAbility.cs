/*
 * Shows a card's score and energy as number labels and two gauges, each with a back widget, a base
 * bar and a rise bar over it. Refresh fills both from a Params snapshot. RefreshRise adds "+n"
 * labels and, for non-R cards, splits each gauge so the gained part shows in the rise bar.
 * Refresh_RCardAnimGauge animates the R-card score bar from an earlier value through Wait progress
 * callbacks. Colors are picked by index from GaugeColorPalette, so every index used must exist
 * there. Update runs each frame and restarts any gauge effect animation that was asked to play but
 * has stopped.
 */
using UnityEngine;
using System;

namespace com.quaretra.superstar.app.view
{
    public class CardInfoAbility : View
    {
        /// <summary>
        /// Values to display. For R cards the score gauge takes barValue as its fill. For other
        /// cards, score and energy are divided by maxCardScore and maxCardEnergy. scoreColor
        /// indexes GaugeColorPalette for the score gauge of both kinds.
        /// </summary>
        public class Params
        {
            public bool isRCard;
            public int score;
            public int energy;
            public int maxCardScore;
            public int maxCardEnergy;
            public float barValue;
            public int scoreColor;
        }

        /// <summary>
        /// One palette entry, holding the colors for the back widget, the base bar sprite and the
        /// rise bar sprite.
        /// </summary>
        [Serializable]
        public class GaugeColor
        {
            public Color BackColor = Color.black;
            public Color BarColor = Color.white;
            public Color RiseColor = SSColor.RGB_0_216_255;

            public GaugeColor()
            {
            }
            public GaugeColor(Color back, Color bar, Color rise)
            {
                this.BackColor = back;
                this.BarColor = bar;
                this.RiseColor = rise;
            }
        }
        /// <summary>
        /// Index 0 is used for non-R energy gauges and for the empty state, and index 1 for the
        /// R-card energy gauge. Score gauges use p.scoreColor or the animation's color index.
        /// </summary>
        public GaugeColor[] GaugeColorPalette;

        /// <summary>
        /// Widgets of one gauge. IsBarEffAnimPlay keeps the last requested play state of
        /// BarEffAnim_R, so Update_For_Unity3DBugfix knows whether to restart it.
        /// </summary>
        [Serializable]
        public class CardGauge
        {
            public UIWidget Back;
            public UIFrameAnimationGauge Bar;
            public UIFrameAnimationGauge RiseBar;
            public UICache BarEffAnim_R;
            public UICache Tail_R;

            public bool IsBarEffAnimPlay;

            public CardGauge(UIWidget back = null, UIFrameAnimationGauge bar = null, UIFrameAnimationGauge rise = null, UICache barEffAnimR = null, UICache tailR = null)
            {
                this.Back = back;
                this.Bar = bar;
                this.RiseBar = rise;
                this.BarEffAnim_R = barEffAnimR;
                this.Tail_R = tailR;
            }

            /// <summary>
            /// Writes nothing unless max and current are both positive, so callers reset RiseBar
            /// first. When added is positive, the rise bar covers current/max and the base bar
            /// shows current minus added beneath it: max 100, current 80, added 30 gives RiseBar
            /// 0.8 and Bar 0.5. If added is at least current, Bar keeps its old value. Ratios are
            /// not clamped.
            /// </summary>
            public void ApplyGauge(int max, int current, int added)
            {
                if (0 < max && 0 < current)
                {
                    if (0 < added)
                    {
                        RiseBar.Value = (float)current / (float)max;
                        int applyValue = current - added;
                        if (0 < applyValue)
                        {
                            Bar.Value = (float)applyValue / (float)max;
                        }
                    }
                    else
                    {
                        Bar.Value = (float)current / (float)max;
                    }
                }
            }
            public void ApplyColor(GaugeColor c)
            {
                Back.color = c.BackColor;
                Bar.Sprite.color = c.BarColor;
                RiseBar.Sprite.color = c.RiseColor;
            }
            public void ShowTail(bool visible)
            {
                Tail_R.gameObject.SetActive(visible);
            }
            public void PlayEffAnimation(bool play)
            {
                BarEffAnim_R.AnimationPlayAndShow(play, true);
                IsBarEffAnimPlay = play;
            }
            /// <summary>
            /// Restarts the effect from time 0 while a play was requested but the animation is not
            /// playing. It has to be called every frame, as the view's Update does.
            /// </summary>
            public void Update_For_Unity3DBugfix()
            {
                if (UICache.IsValid(BarEffAnim_R) && IsBarEffAnimPlay && BarEffAnim_R.animation && !BarEffAnim_R.animation.isPlaying) {
                    BarEffAnim_R.animation.ForcePlay(0f);
                }
            }
            /// <summary>
            /// Empties both bars, hides the tail and stops the effect. Colors are left unchanged
            /// here, so Refresh's null branch applies palette 0 itself.
            /// </summary>
            public void Clear()
            {
                Bar.Value = 0;
                RiseBar.Value = 0;
                ShowTail(false);
                PlayEffAnimation(false);
            }
        }

        public CardGauge ScoreGauge;
        public UILabel ScoreText;
        public UILabel ScoreRiseText;

        public CardGauge EnergyGauge;
        public UILabel EnergyText;
        public UILabel EnergyRiseText;

        void Update()
        {
            ScoreGauge.Update_For_Unity3DBugfix();
            EnergyGauge.Update_For_Unity3DBugfix();
        }

        /// <summary>
        /// Input for the animated R-card score gauge. ScoreFunc maps Wait progress to a score, and
        /// barValueFunc and scoreColorFunc map that score to a fill and a palette index.
        /// barValuePrev and scoreColorPrev are shown during timeDelay and before the first tick.
        /// </summary>
        public class ParamAnimGauge
        {
            public int deltaScore;
            public float barValuePrev;
            public int scoreColorPrev;

            public float timeDelay;
            public float timeLength;
            public System.Func<float, float> ScoreFunc;
            public System.Func<float, float> barValueFunc;
            public System.Func<float, int> scoreColorFunc;
        };

        /// <summary>
        /// Rise labels are emptied first so text from an earlier RefreshRise does not linger. A
        /// compare value of 0 turns highlighting off. Otherwise a number is colored only when the
        /// compare value is below it: compareScore 50 with score 60 is highlighted, 60 with 60
        /// stays white. A null p shows "-" and empty gauges in palette 0.
        /// </summary>
        public void Refresh(Params p, int compareScore = 0, int compareEnergy = 0)
        {
            ScoreRiseText.text = string.Empty;
            EnergyRiseText.text = string.Empty;
            if (null != p)
            {
                ScoreText.text = p.score.ToString();
                if (0 < compareScore && compareScore < p.score)	{ ScoreText.color = (p.isRCard) ? SSColor.RGB_255_241_0 : SSColor.RGB_0_216_255; }
                else													{ ScoreText.color = Color.white; }

                EnergyText.text = p.energy.ToString();
                if (0 < compareEnergy && compareEnergy < p.energy)		{ EnergyText.color = (p.isRCard) ? SSColor.RGB_255_241_0 : SSColor.RGB_0_216_255; }
                else													{ EnergyText.color = Color.white; }
                
                UpdateScoreGauge(p);
                UpdateEnergyGauge(p);
            }
            else
            {
                ScoreText.text = "-";
                ScoreText.color = Color.white;
                EnergyText.text = "-";
                EnergyText.color = Color.white;
                ScoreGauge.Clear();
                EnergyGauge.Clear();
                ScoreGauge.ApplyColor(GaugeColorPalette[0]);
                EnergyGauge.ApplyColor(GaugeColorPalette[0]);
            }
        }

        /// <summary>
        /// p must not be null, since isRCard is read at once. For a non-R card only the gauges are
        /// cleared, and the number labels keep their previous text. A nonzero deltaScore shows "+5"
        /// or "-5", because a negative int already prints its minus, and animates the score gauge.
        /// Otherwise the score gauge is set statically. Energy is never animated.
        /// </summary>
        public void Refresh_RCardAnimGauge(Params p, ParamAnimGauge paramAnimGauge)
        {
            ScoreRiseText.text = string.Empty;
            EnergyRiseText.text = string.Empty;
            if (p.isRCard)
            {
                ScoreText.text = p.score.ToString();
                ScoreText.color = Color.white;

                EnergyText.text = p.energy.ToString();
                EnergyText.color = Color.white;

                if (0 != paramAnimGauge.deltaScore)
                {
                    ScoreRiseText.text = (0 < paramAnimGauge.deltaScore) ? string.Format("+{0}", paramAnimGauge.deltaScore) : paramAnimGauge.deltaScore.ToString();
                    ScoreRiseText.color = SSColor.RGB_0_216_255;
                    UpdateScoreGauge_RCardAnimGauge(paramAnimGauge);
                }
                else
                {
                    UpdateScoreGauge(p);
                }
                UpdateEnergyGauge(p);
            }
            else
            {
                ScoreGauge.Clear();
                EnergyGauge.Clear();
            }
        }

        /// <summary>
        /// Only positive deltas produce text. Labels are not emptied here, so this is meant to
        /// follow Refresh, which empties them. Gauges change only for non-R cards, where the deltas
        /// split each bar through ApplyGauge. R-card gauges keep their state.
        /// </summary>
        public void RefreshRise(Params p, int deltaScore, int deltaEnergy)
        {
            if (null != p)
            {
                Color c = (p.isRCard) ? SSColor.RGB_255_241_0 : SSColor.RGB_0_216_255;
                if (0 < deltaScore)
                {
                    ScoreRiseText.text = string.Format("+{0}", deltaScore);
                    ScoreRiseText.color = c;
                }
                if (0 < deltaEnergy)
                {
                    EnergyRiseText.text = string.Format("+{0}", deltaEnergy);
                    EnergyRiseText.color = c;
                }
                if (false == p.isRCard)
                {
                    UpdateScoreGauge(p, deltaScore);
                    UpdateEnergyGauge(p, deltaEnergy);
                }
            }
        }

        /// <summary>
        /// Rise bar, tail and effect are reset first because ApplyGauge may skip its writes. R
        /// cards show the tail and take the precomputed barValue. Other cards scale score by
        /// maxCardScore.
        /// </summary>
        private void UpdateScoreGauge(Params p, int deltaScore = 0)
        {
            ScoreGauge.RiseBar.Value = 0;
            ScoreGauge.ShowTail(false);
            ScoreGauge.PlayEffAnimation(false);

            if (p.isRCard)
            {
                ScoreGauge.ShowTail(true);
                ScoreGauge.Bar.Value = p.barValue;
                ScoreGauge.ApplyColor(GaugeColorPalette[p.scoreColor]);
            }
            else
            {
                ScoreGauge.ApplyGauge(p.maxCardScore, p.score, deltaScore);
                ScoreGauge.ApplyColor(GaugeColorPalette[p.scoreColor]);
            }
        }

        /// <summary>
        /// R cards get an empty bar in palette 1 and no tail. Other cards always use palette 0.
        /// </summary>
        private void UpdateEnergyGauge(Params p, int deltaEnergy = 0)
        {
            EnergyGauge.RiseBar.Value = 0;
            EnergyGauge.ShowTail(false);
            EnergyGauge.PlayEffAnimation(false);

            if (p.isRCard)
            {
                EnergyGauge.Bar.Value = 0;
                EnergyGauge.ApplyColor(GaugeColorPalette[1]);
            }
            else
            {
                // Energy is scaled by maxCardEnergy.
                EnergyGauge.ApplyGauge(p.maxCardEnergy, p.energy, deltaEnergy);
                EnergyGauge.ApplyColor(GaugeColorPalette[0]);
            }
        }

        /// <summary>
        /// The gauge first shows the previous fill and color with the tail and effect on. The
        /// progress callback then recomputes the fill and color from ScoreFunc at each tick over
        /// timeLength seconds.
        /// </summary>
        private void UpdateScoreGauge_RCardAnimGauge(ParamAnimGauge paramAnimGauge)
        {
            ScoreGauge.RiseBar.Value = 0;
            ScoreGauge.ShowTail(true);
            ScoreGauge.PlayEffAnimation(true);

            ScoreGauge.Bar.Value = paramAnimGauge.barValuePrev;
            ScoreGauge.ApplyColor(GaugeColorPalette[paramAnimGauge.scoreColorPrev]);

            // "!this" is Unity's destroyed-object test. Once the view is gone, the wait handle is
            // stopped instead of writing to its widgets.
            Wait.OnProgressCallback done = (h) =>
            {
                if (!this)
                {
                    Wait.Stop(h);
                    return;
                }

                float score = paramAnimGauge.ScoreFunc(h.Progress);
                float barValue = paramAnimGauge.barValueFunc(score);
                int scoreColor = paramAnimGauge.scoreColorFunc(score);

                ScoreGauge.Bar.Value = barValue;
                ScoreGauge.ApplyColor(GaugeColorPalette[scoreColor]);
            };

            // With a positive delay, the progress wait starts only after the delay, and only if
            // the view still exists then. A delay of zero or less starts it immediately.
            if (0f < paramAnimGauge.timeDelay)
            {
                Wait.Active(paramAnimGauge.timeDelay, false, (h) =>
                {
                    if (this)
                    {
                        Wait.ActiveWithProgress(paramAnimGauge.timeLength, false, done);
                    }
                });
            }
            else
            {
                Wait.ActiveWithProgress(paramAnimGauge.timeLength, false, done);
            }
        }
    }
}
