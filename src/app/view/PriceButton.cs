/*
 * Extends CommonButton with inspector-set references and defaults for showing a price, and has no
 * logic of its own.
 */
using UnityEngine;

namespace com.quaretra.superstar.app.view
{

/// 価格の出るボタン：概念
public class PriceButton : CommonButton
{
	public UICache PriceBase;
	public UICache PriceBox;
	public UICache PriceIcon;
	public UILabel PriceLabel;
	public Color PriceBoxColor = Color.white;
	public int PriceFontSize = 28;
}

}	// namespace com.quaretra.superstar.app.view
