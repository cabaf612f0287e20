/*
 * Runs the card power-up sequence for one selected card and a list of material cards. OnBuild
 * shows the selected card, the first material and the ability panel. OnTry plays the starting
 * animation and sends every material in a single InventoryControl.Intensify call. The Ok callback
 * stores one CardIntensifyResult per material and sets State to Starting. Update waits for the
 * animation to stop and opens the first result, and OnNext steps through the rest before closing
 * with Ok. PrevCardItem keeps the card as it was before the request, so each step can show the
 * level reached at that point.
 */
using com.quaretra.superstar.app.control;
using com.quaretra.superstar.app.control.contents;
using com.quaretra.superstar.app.view;
using com.quaretra.superstar.client.model.asset;
using com.quaretra.superstar.client.model.type;
using com.quaretra.superstar.client.storage;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace com.quaretra.superstar.app.popup
{
	public class CardIntensifyPopup : Popup
	{
		public UICache Body;
		public CommonButton BtnTry;
		public CardObject SelectCard;
		public CardObject MaterialCard;
		public CardObject NewCard;
		public CardInfoAbility Ability;
		public UITexture Succeed;
		public UITexture Failed;
		public UILabel RewardHeader;
		public UICache RewardGoldBase;
		public UICache RewardGoldIconBase;
		public UISprite RewardGoldIcon;
		public UICache RewardGoldTextBase;
		public UILabel RewardGoldText;
		public AnimationClip ArrowAnim;
		public AnimationClip StartingAnim;
		public AnimationClip SucceedAnim;
		public AnimationClip FailedAnim;

		public enum STATE
		{
			Arrow,
			Starting,
			Result,
		}

		/// <summary>
		/// Arrow until a request succeeds, Starting while the start animation runs, Result once a
		/// result layout is shown.
		/// </summary>
		private CardIntensifyPopup.STATE State;
		/// <summary>
		/// Index of the next result to show, used for both materialCardItem and ResultContext;
		/// OpenResultLayout advances it.
		/// </summary>
		private int MaterialIndex;
		/// <summary>
		/// Tells OnNext whether to show another result or to close the popup.
		/// </summary>
		private bool IsNext;
		/// <summary>
		/// Filled by the Intensify callback, one entry per material, in the order the results are
		/// returned.
		/// </summary>
		private List<CardIntensifyResult> ResultContext;
		
		/// <summary>
		/// Copy of the selected card taken before the request. Success steps raise it one level at
		/// a time, so earlier results show the level reached by that material.
		/// </summary>
		private InventoryControl.CardItem PrevCardItem;

		/// <summary>
		/// Set from the selected card's R flag; it chooses the button label and the gauge animation
		/// shown on success.
		/// </summary>
		public bool IsRLayout { get; private set; }

		/// <summary>
		/// Resets every per-run field, so a rebuilt popup starts again at the first material.
		/// </summary>
		protected override void OnBuild()
		{
			Params param = (Params)ParamBuffer;
			if (param.selectCardItem != null)
			{
				this.IsRLayout = param.selectCardItem.IsRCard;
			}
			// R cards get the rating-up label. Other cards get power-up, or upgrade at max level,
			// each with its own button color.
			if (this.IsRLayout)
			{
				BtnTry.Text = LocaleControl.GetString(LocaleCodes.CARD_INTENSIFY_BTN_RATINGUP);
			}
			else
			{
				if (!param.selectCardItem.IsMaxLevel)
				{
					BtnTry.Text = LocaleControl.GetString(LocaleCodes.CARD_INTENSIFY_POP_BTN_POWERUP);
					((UIWidget)this.BtnTry.Box.sprite).color = SSColor.RGB_0_183_238;
				}
				else
				{
					BtnTry.Text = LocaleControl.GetString(LocaleCodes.CARD_INTENSIFY_POP_BTN_UPGRADE);
					((UIWidget)this.BtnTry.Box.sprite).color = SSColor.RGB_0_226_133;
				}
			}
			UIWidgetExtension.SetTexture(Succeed, param.succeedPath);
			UIWidgetExtension.SetTexture(Failed, param.failedPath);

			RewardHeader.text = LocaleControl.GetString(LocaleCodes.CARD_INTENSIFY_POP_TEXT_REWARD_HEADER);

			State = CardIntensifyPopup.STATE.Arrow;
			MaterialIndex = 0;
			IsNext = true;
			ResultContext = new List<CardIntensifyResult>();
			PrevCardItem = null;

			// select one card
			SelectCard.Refresh(ViewControl.GetCardViewData(CardControl.SIZE.Large, param.selectCardItem));
			if (param.selectCardItem.IsRCard)
				this.SelectCard.PlayAnimation(false);
			// material one card
			InventoryControl.CardItem m = param.materialCardItem[MaterialIndex];
			MaterialCard.Refresh(ViewControl.GetCardViewData(CardControl.SIZE.Large, m));
			if (m.IsRCard)
				this.MaterialCard.PlayAnimation(false);
			// power up info
			CardInfoAbility.Params ability = ViewControl.GetAbilityInfoViewData(param.selectCardItem);
			Ability.Refresh(ability);
		}

		/// <summary>
		/// State becomes Starting only inside the Ok callback, so the first result opens only after
		/// the server has answered and the start animation has finished.
		/// </summary>
		private void Update()
		{
			if (State == CardIntensifyPopup.STATE.Starting)
			{
				if (Body.animation.isPlaying == false)
				{
					State = CardIntensifyPopup.STATE.Result;
					OpenResultLayout();
				}
			}
		}

		private void OnTry()
		{
			Params param = (Params)ParamBuffer;
			Result ret = (Result)RetBuffer;

			// 합성
			if (param.selectCardItem != null && param.materialCardItem != null && param.materialCardItem.Count > 0)
			{
				param.backBtnLock = true;

				Body.ChangeAnimByClip(StartingAnim);
				Body.animation.ForcePlay(true);

				// Snapshot rebuilt from the raw data before the request. The result steps treat
				// selectCardItem as the card after all materials and compare against this copy.
				PrevCardItem = new InventoryControl.CardItem(param.selectCardItem.Raw);

				InventoryControl.Intensify(param.selectCardItem, param.materialCardItem, param.price, (result, cardIntensify) =>
				{
					switch (result)
					{
					case InventoryControl.INTENSIFY_RESULT.Ok:
						{
							State = CardIntensifyPopup.STATE.Starting;

							// Playing once lets the starting animation end, which Update waits for
							// before showing the first result.
							Body.animation.wrapMode = WrapMode.Once;
							
							ret.isMaxLevel = param.selectCardItem.IsMaxLevel;

							for (int i = 0; i < cardIntensify.result.Length; i++)
							{
								ResultContext.Add(cardIntensify.result[i]);
							}
						}
						break;

					// Any other result value has no case here, so State stays Arrow.
					case InventoryControl.INTENSIFY_RESULT.NotEnoughGold:
						{
							Intensify_Except_NotEnough();
						}
						break;
					}
				});
			}
		}

		/// <summary>
		/// Hides this popup and opens a one-button notice about missing gold. Dismissing it sets
		/// isNotEnough and closes this popup.
		/// </summary>
		private void Intensify_Except_NotEnough()
		{
			Result ret = (Result)RetBuffer;

			Hide();

			Popup.Params param = new Popup.Params();
			param.icon = LocaleControl.GetString(LocaleCodes.FAILED_BUY_POP_ICON);
			param.title = LocaleControl.GetString(LocaleCodes.FAILED_BUY_POP_TITLE);
			param.message = LocaleControl.GetString(LocaleCodes.FAILED_BUY_POP_MSG_GOLDS);
			param.btnOkText = LocaleControl.GetString(LocaleCodes.FAILED_BUY_POP_BTN1);
			Open("Popup_Notice_1Btn", param, (pop, btn) =>
			{
				ret.isNotEnough = true;
				Close();
			});
		}



		/// <summary>
		/// With 3 results, the first two calls leave IsNext true and label the button as next. The
		/// third call sets IsNext false and switches to the final label.
		/// </summary>
		private void OpenResultLayout()
		{
			Params param = (Params)ParamBuffer;

			CardIntensifyResult result = ResultContext[MaterialIndex];
			if (result == CardIntensifyResult.SUCCESS)
			{
				SoundFx.Play(AssetControl.SOUND_POWERUPSUCCESS);
				ResultSucceed();
			}
			else
			{
				SoundFx.Play(AssetControl.SOUND_POWERUPFAIL);
				ResultFailed();
			}

			MaterialIndex++;
			if (MaterialIndex < ResultContext.Count)
			{
				IsNext = true;
				BtnOkText = LocaleControl.GetString(LocaleCodes.CARD_INTENSIFY_POP_BTN_NEXT);
			}
			else
			{
				IsNext = false;
				BtnOkText = LocaleControl.GetString(LocaleCodes.CARD_INTENSIFY_POP_BTN1);
			}
		}

		/// <summary>
		/// Picks the card state to show for this step and the score and energy gained. If
		/// PrevCardItem is at least two levels below the final card, it is raised one level and
		/// takes midpoint stats from the balance table. Otherwise the final card is shown, with
		/// deltas measured against PrevCardItem.
		/// </summary>
		private void ResultSucceed()
		{
			Params param = (Params)ParamBuffer;

			InventoryControl.CardItem newCardItem = null;

			int deltaScore = 0;
			int deltaEnergy = 0;

			// The OK button animates on success only for R cards.
			this.BtnOkAsCommon.IsActiveAnim = this.IsRLayout ? true : false;

			if (PrevCardItem != null)
			{
				int prevScore = PrevCardItem.Score;
				int prevEnergy = PrevCardItem.Energy;
				int prevriseLevel = PrevCardItem.Level + 1;

				if (prevriseLevel < param.selectCardItem.Level)
				{
					PrevCardItem.Level = (short)prevriseLevel;

					// offset ends as the count of grades from C through R inclusive. If that count
					// were 4, grade value 2 at level 3 would give id 2*4+2=10.
					int offset = 0;
					for (CardGrade grade = CardGrade.C; grade <= CardGrade.R; grade++)
					{
						offset++;
					}
					short id = (short)((short)PrevCardItem.Grade * offset + (PrevCardItem.Level - 1));
					CardBalanceData data = Storage<short, CardBalanceData>.Find(id);
					// Integer midpoint of the level's range, e.g. minScore 100 and maxScore 151
					// give 125.
					PrevCardItem.Score = (short)((data.minScore + data.maxScore) / 2);
					PrevCardItem.Energy = (short)((data.minEnergy + data.maxEnergy) / 2);

					newCardItem = PrevCardItem;
					deltaScore = PrevCardItem.Score - prevScore;
					deltaEnergy = PrevCardItem.Energy - prevEnergy;
				}
				else
				{
					newCardItem = param.selectCardItem;
					deltaScore = param.selectCardItem.Score - PrevCardItem.Score;
					deltaEnergy = param.selectCardItem.Energy - PrevCardItem.Energy;

					// From here on PrevCardItem is the final card, so any later step shows the
					// final state.
					PrevCardItem = newCardItem;
				}
			}

			// 카드 효과가 가려지는 버그 수정 (Intensify 효과가 더 상위에 있어서 발생)
			var tempGlowCardPos = this.NewCard.Glow.transform.localPosition;
			tempGlowCardPos.z = -500f;
			this.NewCard.Glow.transform.localPosition = tempGlowCardPos;
			foreach (var animObj in this.NewCard.Anims)
			{
				tempGlowCardPos = animObj.transform.localPosition;
				tempGlowCardPos.z = -500f;
				animObj.transform.localPosition = tempGlowCardPos;
			}

			CardInfoAbility.Params ability = ViewControl.GetAbilityInfoViewData(newCardItem);
			if (this.IsRLayout)
			{
				// The gauge starts at the score before this step and waits one second, then runs
				// for one second to the new score. Each interpolated score is turned into a tier
				// bar fraction and a tier color.
				CardInfoAbility.ParamAnimGauge animGaugeData = new CardInfoAbility.ParamAnimGauge();
				animGaugeData.deltaScore = deltaScore;
				// The previous score is rebuilt from the delta, so the gauge starts where this
				// step began.
				int scorePrev = newCardItem.Score - deltaScore;				
				int tierValuePrev = InventoryControl.ScoreRCard(scorePrev);
				float barValue = InventoryControl.ModRCardTierValue(tierValuePrev);
				animGaugeData.barValuePrev = barValue / InventoryControl.MaxRCardTierRange;
				animGaugeData.scoreColorPrev = InventoryControl.ScoreRCardTier(scorePrev);
				animGaugeData.timeDelay = 1.0f;
				animGaugeData.timeLength = 1.0f;
				animGaugeData.ScoreFunc = (float progress) =>
				{
					return Mathf.Lerp(scorePrev, newCardItem.Score, progress);
				};
				animGaugeData.barValueFunc = (score) =>
				{
					float tierValue = InventoryControl.ScoreRCard(score);
					float barVal = InventoryControl.ModRCardTierValue(tierValue);
					return barVal / InventoryControl.MaxRCardTierRange;
				};
				animGaugeData.scoreColorFunc = (score) =>
				{
					return InventoryControl.ScoreRCardTier((int)score);
				};
				Ability.Refresh_RCardAnimGauge(ability, animGaugeData);
				Ability.RefreshRise(ability, deltaScore, deltaEnergy);
			}
			else
			{
				Ability.Refresh(ability);
				Ability.RefreshRise(ability, deltaScore, deltaEnergy);
			}

			CardObject.Params p = ViewControl.GetCardViewData(CardControl.SIZE.Large, newCardItem);
			NewCard.Refresh(p);

			Body.ChangeAnimByClip(SucceedAnim);
			Body.animation.ForcePlay(true);
		}

		/// <summary>
		/// Shows PrevCardItem while it is still below the final level, otherwise the final card. A
		/// failed material may then pay a reward looked up by its grade; only RHYTHM_POINT rewards
		/// are handled and shown in the gold row.
		/// </summary>
		private void ResultFailed()
		{
			Params param = (Params)ParamBuffer;

			InventoryControl.CardItem newCardItem = null;
			this.BtnOkAsCommon.IsActiveAnim = false;

			if (PrevCardItem.Level < param.selectCardItem.Level)
			{
				newCardItem = PrevCardItem;
			}
			else
			{
				newCardItem = param.selectCardItem;
			}

			CardInfoAbility.Params ability = ViewControl.GetAbilityInfoViewData(newCardItem);
			Ability.Refresh(ability);

			CardObject.Params p = ViewControl.GetCardViewData(CardControl.SIZE.Large, newCardItem);
			NewCard.Refresh(p);

			if (param.selectCardItem.IsRCard)
				this.NewCard.PlayAnimation(false);

			// Reward

			this.RewardGoldBase.gameObject.SetActive(false);

			InventoryControl.CardItem materialCardItem = param.materialCardItem[MaterialIndex];
			if (materialCardItem != null)
			{
				CardIntensifyFBControl.Data fb = CardIntensifyFBControl.Find(materialCardItem.Grade);
				if (fb != null)
				{
					switch (fb.ItemType)
					{
						case ItemCategory.RHYTHM_POINT:
							// The reward is added on the client as soon as the failure layout is
							// shown.
							UserControl.RhythmPoint += fb.Quantity;
							
							this.RewardGoldBase.gameObject.SetActive(true);

							this.RewardGoldText.text = fb.Quantity.ToCommaSeparatedString();

							ResetRewardPosition();
							break;
					}
				}
			}
			
			Body.ChangeAnimByClip(FailedAnim);
			Body.animation.ForcePlay(true);
		}


		/// <summary>
		/// Places the icon and the amount side by side around the center: the icon is pivoted
		/// right, the label left, and both bases share one x. With label width 40 and icon scale
		/// 20, the total is 60 and x = -30 + 20 = -10.
		/// </summary>
		public void ResetRewardPosition()
		{
			RewardGoldIcon.pivot = UIWidget.Pivot.Right;
			RewardGoldText.pivot = UIWidget.Pivot.Left;

			var labelSize = RewardGoldText.relativeSize;
			var iconScaleX = RewardGoldIcon.transform.localScale.x;
			labelSize.x += iconScaleX;

			var iconPos = RewardGoldIconBase.transform.localPosition;
			var labelPos = RewardGoldTextBase.transform.localPosition;
			iconPos.x = -(labelSize.x / 2) + iconScaleX;
			labelPos.x = -(labelSize.x / 2) + iconScaleX;
			RewardGoldIconBase.transform.localPosition = iconPos;
			RewardGoldTextBase.transform.localPosition = labelPos;
		}


		/// <summary>
		/// Same condition OnNext checks: true only once a result is showing and its animation has
		/// stopped.
		/// </summary>
		public bool canNext()
		{
			if (State == CardIntensifyPopup.STATE.Result && Body.animation.isPlaying == false)
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// Ignores presses while a result animation plays. When IsNext is set it shows the next
		/// material and its result; after the last result it closes with Ok.
		/// </summary>
		private void OnNext(GameObject go)
		{
			Params param = (Params)ParamBuffer;
			Result ret = (Result)RetBuffer;

			if (State == CardIntensifyPopup.STATE.Result && Body.animation.isPlaying == false)
			{
				this.BtnOkAsCommon.IsActiveAnim = false;

				if (IsNext)
				{
					InventoryControl.CardItem m = param.materialCardItem[MaterialIndex];
					CardObject.Params p = ViewControl.GetCardViewData(CardControl.SIZE.Large, m);
					MaterialCard.Refresh(p);
					
					if(m.IsRCard)
						this.MaterialCard.PlayAnimation(false);

					OpenResultLayout();
				}
				else
				{
					Ok();
				}
			}
		}

		/// <summary>
		/// Makes RetBuffer a CardIntensifyPopup.Result, so the casts in this class match.
		/// </summary>
		protected override Popup.Result AllocResultType()
		{
			return new Result();
		}

		public class Result : Popup.Result
		{
			/// <summary>
			/// Read from the selected card inside the Ok callback, after the request.
			/// </summary>
			public bool isMaxLevel;
			/// <summary>
			/// Set only when the not-enough-gold notice is dismissed.
			/// </summary>
			public bool isNotEnough;
		}

		public class Params : Popup.Params
		{
			public TexturePath succeedPath;
			public TexturePath failedPath;
			/// <summary>
			/// Passed unchanged to InventoryControl.Intensify.
			/// </summary>
			public List<int> price;

			public InventoryControl.CardItem selectCardItem;
			/// <summary>
			/// Shown in order, indexed by MaterialIndex alongside ResultContext.
			/// </summary>
			public FastArray<InventoryControl.CardItem> materialCardItem;
		}
	}
}
