/*
 * Shows up to five reward icons for a list of package items and spaces them evenly around a fixed
 * centre. OnBuild hides all five slots, then fills and shows slot i for each valid item i whose
 * icon type is not 4. ResetIconTitlePosition then places the slots according to the total item
 * count.
 */
using System.Collections.Generic;

using UnityEngine;

using com.quaretra.superstar.app.control;
using com.quaretra.superstar.app.control.contents;
using com.quaretra.superstar.client.model.type;
using Locale = com.quaretra.superstar.app.control.LocaleControl;

namespace com.quaretra.superstar.app.popup
{
    public class CKGiftBoxPopup : Popup
    {

        public view.EventReward[] rewards;

        /// <summary>
        /// Centre point of the row; icons are laid out left and right of its x value.
        /// </summary>
        private Vector3 zero = new Vector3(0, -40, -100);
        /// <summary>
        /// Horizontal spacing between icon centres.
        /// </summary>
        private int width = 102;

        public new class Params : Popup.Params
        {
            public List<PackageItem> itemList;
        }

        protected override void OnBuild()
        {
            Params param = (Params)ParamBuffer;

            // The rewards array must hold at least five slots.
            for (int i = 0; i < 5; i++)
            {
                rewards[i].gameObject.SetActive(false);
            }

            // Item i always goes to slot i, so skipped items leave gaps, and every item index must
            // stay below rewards.Length.
            for (int i = 0; i < param.itemList.Count; i++)
            {
                if (!param.itemList[i].IsValid)
                {
                    continue;
                }

                if (param.itemList[i].IconType == 4)
                {
                    continue;
                }

                rewards[i].gameObject.SetActive(true);

                PackageItem item = param.itemList[i];
                view.EventReward.Param p = new view.EventReward.Param();

                // A missing icon type falls back to GIFT_BOX, and a missing quantity shows no
                // count.
                p.giftType = item.IconType.HasValue ? (IconType)item.IconType.Value : IconType.GIFT_BOX;
                p.giftCount = item.Quantity.HasValue ? item.Quantity.Value.ToCommaSeparatedString() : string.Empty;
                p.texturePath = item.IconDownloadPath;
                rewards[i].Refresh(p);
            }

            ResetIconTitlePosition();
        }

        /// <summary>
        /// Places the slots symmetrically around the centre according to the count. With width 102
        /// and count 4, the x offsets are -153, -51, 51 and 153, since integer division gives
        /// 102*3/2 = 153. A count of zero or above five leaves the positions unchanged. The count
        /// includes skipped items, so positions follow the list length and not the number of
        /// visible icons.
        /// </summary>
        private void ResetIconTitlePosition()
        {
            Params param = (Params)ParamBuffer;
            int count = param.itemList.Count;

            if (count == 1)
            {
                rewards[0].transform.localPosition = zero;
            }
            else if (count == 2)
            {
                rewards[0].transform.localPosition = new Vector3(zero.x - width / 2, zero.y, zero.z);
                rewards[1].transform.localPosition = new Vector3(zero.x + width / 2, zero.y, zero.z);
            }
            else if (count == 3)
            {
                rewards[0].transform.localPosition = new Vector3(zero.x - width, zero.y, zero.z);
                rewards[1].transform.localPosition = new Vector3(zero.x, zero.y, zero.z);
                rewards[2].transform.localPosition = new Vector3(zero.x + width, zero.y, zero.z);
            }
            else if (count == 4)
            {
                rewards[0].transform.localPosition = new Vector3(zero.x - width * 3 / 2, zero.y, zero.z);
                rewards[1].transform.localPosition = new Vector3(zero.x - width / 2, zero.y, zero.z);
                rewards[2].transform.localPosition = new Vector3(zero.x + width / 2, zero.y, zero.z);
                rewards[3].transform.localPosition = new Vector3(zero.x + width * 3 / 2, zero.y, zero.z);
            }
            else if (count == 5)
            {
                rewards[0].transform.localPosition = new Vector3(zero.x - width * 2, zero.y, zero.z);
                rewards[1].transform.localPosition = new Vector3(zero.x - width, zero.y, zero.z);
                rewards[2].transform.localPosition = new Vector3(zero.x, zero.y, zero.z);
                rewards[3].transform.localPosition = new Vector3(zero.x + width, zero.y, zero.z);
                rewards[4].transform.localPosition = new Vector3(zero.x + width * 2, zero.y, zero.z);
            }
            else
            {
            }
        }
    }
}
