/*
 * Reveals a page of new cards one after another. Open resets the counters, readies every card,
 * moves each card's Glow and Anims to z -1000, disables the buttons and chooses which ones are
 * shown. Update starts the next card every AppearTimeInterval seconds, recounts finished cards on
 * every frame, and once all are finished puts every card into Loop and enables the buttons.
 * OnClick and OnEquip play a sound and call the stored callbacks.
 */
using UnityEngine;
using com.quaretra.superstar.app.control;
using com.quaretra.superstar.client.model.type;

namespace com.quaretra.superstar.app.view {
public class CardNewPageObject : View
{
// Object/Component
	public UICache Base;
	public CardNewObject[] NewCards;
	public CommonButton BtnNext;
	public CommonButton BtnOk;
	public CommonButton BtnEquip;
	public float AppearTimeInterval = 1.0f;

	public float AppearCheckTime { get; protected set; }
	public int CurrentAppearIdx { get; protected set; }
	public int CurrentAppearCompleteIdx { get; protected set; }
	/// <summary>
	/// With an empty NewCards array this is true right after Open.
	/// </summary>
	public bool IsDone { get { return CurrentAppearCompleteIdx == NewCards.Length; } }
	public OnCompleteCallback Callback { get; protected set; }
	public OnEquipCallback EquipCallback { get; protected set; }

	public void Open(OnCompleteCallback callback, OnEquipCallback equipCallback, bool isNext, bool isNonEquip)
	{
		SoundFx.Play(AssetControl.SOUND_RECIVEWIND);

		Callback = callback;
		EquipCallback = equipCallback;
		
		Base.gameObject.SetActive(true);

		CurrentAppearIdx = 0;
		CurrentAppearCompleteIdx = 0;

		// Timing starts at Open, so the first card waits one full interval: with the default of
		// 1.0 and Open at t=5, cards start at about 6, 7 and 8, at frame precision.
		AppearCheckTime = Time.time;

		foreach(var i in NewCards)
		{
			i.ReadyToAppear();

			var p = i.Card.Glow.transform.localPosition;
			p.z = -1000.0f;
			i.Card.Glow.transform.localPosition = p;

			foreach(var j in i.Card.Anims)
			{
				p = j.transform.localPosition;
				p.z = -1000.0f;
				j.transform.localPosition = p;
			}
		}

		BtnNext.IsEnable = false;
		BtnOk.IsEnable = false;
		BtnEquip.IsEnable = false;

		// With isNonEquip only Next is shown, labelled BTN2 or BTN1 depending on isNext; otherwise
		// isNext shows Next alone, and if it is false Ok and Equip are shown instead.
		if(isNonEquip)
		{
			BtnNext.Text = LocaleControl.GetString(isNext ? LocaleCodes.OPEN_CARD_POP_BTN2 : LocaleCodes.OPEN_CARD_POP_BTN1);
			BtnNext.gameObject.SetActive(true);
			BtnOk.gameObject.SetActive(false);
			BtnEquip.gameObject.SetActive(false);
		}
		else
		{
			BtnNext.Text = LocaleControl.GetString(LocaleCodes.OPEN_CARD_POP_BTN2);
			BtnOk.Text = LocaleControl.GetString(LocaleCodes.OPEN_CARD_POP_BTN1);
			BtnEquip.Text = LocaleControl.GetString(LocaleCodes.OPEN_CARD_POP_BTN3);
			BtnNext.gameObject.SetActive(isNext);
			BtnOk.gameObject.SetActive(! isNext);
			BtnEquip.gameObject.SetActive(! isNext);
		}
	}

	public void Close()
	{
		Callback = null;
		EquipCallback = null;
		
		Base.gameObject.SetActive(false);
	}

	void Update()
	{
		if(! IsDone)
		{
			if(CurrentAppearIdx < NewCards.Length)
			{
				var d = Time.time - AppearCheckTime;				
				if(AppearTimeInterval <= d)
				{
					AppearCheckTime = Time.time;
					NewCards[CurrentAppearIdx++].StartAppear();
				}
			}

			// The count is rebuilt from zero each frame, so it always equals the number of cards
			// now in Stopped or Loop.
			CurrentAppearCompleteIdx = 0;
			foreach(var i in NewCards)
			{
				if(i.IsAppearComplete)
				{
					++CurrentAppearCompleteIdx;
				}
			}

			if(IsDone)
			{
				foreach(var i in NewCards)
				{
					i.StartLoop();
				}

				BtnNext.IsEnable = true;
				BtnOk.IsEnable = true;
				BtnEquip.IsEnable = true;
			}
		}
	}

	public delegate void OnCompleteCallback();
	void OnClick(GameObject go)
	{
		SoundFx.Play(AssetControl.SOUND_SELECT);

		// Callback is not cleared here, so every click calls it again.
		if (Callback != null) {
			Callback();
		}
	}

	public delegate void OnEquipCallback();
	void OnEquip(GameObject go)
	{
		SoundFx.Play(AssetControl.SOUND_EQUIP);
		
		// Equip is disabled on its first press, so EquipCallback runs only once until the next
		// Open and reveal.
		BtnEquip.IsEnable = false;

		if (EquipCallback != null) {
			EquipCallback();
		}
	}
}
}
