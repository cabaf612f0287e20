/*
 * Shows the fandom name, emblem and price for a creation confirmation, then centres the emblem,
 * name and line as one group. OnBuild needs the OK button to be a PriceButton, because it casts
 * BtnOkAsCommon to set the price label.
 */
using UnityEngine;
using com.quaretra.superstar.app.control;
using com.quaretra.superstar.app.view;

namespace com.quaretra.superstar.app.popup
{
	public class FandomCreateConfirmPopup : Popup
	{
		public UICache	FandomNameBase;
		public UILabel	FandomName;

		public UICache	EmblemBase;
		public UITexture	Emblem;

		public UICache	LineBase;

		public class Params : Popup.Params
		{
			public string		fandomName;

			public TexturePath	emblemPath;
			public int			price;
		}

		protected override void OnBuild()
		{
			Params		param = (Params) ParamBuffer;

			FandomName.text = param.fandomName;
			Emblem.SetTexture(param.emblemPath);

			PriceButton		priceButton = (PriceButton) BtnOkAsCommon;
			priceButton.PriceLabel.text = param.price.ToCommaSeparatedString();

			ResetPosition();
		}

		void ResetPosition()
		{
			// Emblem을 오른쪽에 기준을 두어서 위치를 설정
			Emblem.pivot = UIWidget.Pivot.Right;

			// Fandom Name을 Left에 기준을 두어서 위치를 설정
			FandomName.pivot = UIWidget.Pivot.Left;

			// 배경 폭을 설정한다.
			Vector2	totalSize = FandomName.relativeSize;
			// The emblem's width is taken from its x scale.
			float	emblemTotalWidth = Emblem.cachedTransform.localScale.x;
			totalSize.x += emblemTotalWidth;

			// 여백을 만든다. (주의. 폰트 종류에 따라서 틀리다.)
			totalSize.x += (Mathf.Abs(Emblem.transform.localPosition.x) + Mathf.Abs(FandomName.transform.localPosition.x));

			Vector3	emblemPosition		= EmblemBase	.transform.localPosition;
			Vector3	nameStartPosition	= FandomNameBase .transform.localPosition;
			Vector3	linePosition		= LineBase		.transform.localPosition;

			// With a name width of 200, an emblem of 60 and offsets of 10 each, the width is 280
			// and startX is -140 + 60 = -80, and all three bases share that x.
			float	startX = -(totalSize.x / 2) + emblemTotalWidth;
			nameStartPosition.x = startX;
			emblemPosition   .x = startX;
			linePosition.x      = startX;

			EmblemBase		.transform.localPosition = emblemPosition;
			FandomNameBase	.transform.localPosition = nameStartPosition;
			LineBase		.transform.localPosition = linePosition;
		}
	}
}
