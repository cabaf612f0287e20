/*
 * Holds one reward entry made of an icon type, an icon code and a quantity, any of which may be
 * absent, and resolves its icon image through ExtraResourceControl.
 */
using System;

namespace com.quaretra.superstar.app.control.contents {
    public class PackageItem {
        public PackageItem(Int16? iconType, Int16? icon, Int32? quantity) {
            IconType = iconType;
            Icon = icon;
            Quantity = quantity;
            // The download path is looked up from the icon code alone and kept only when the
            // resource is an icon. IconType and Quantity play no part in it.
            if(true == icon.HasValue) {
                var extra = ExtraResourceControl.Find(icon.Value);
                if(null != extra && true == extra.IsIcon) {
                    IconDownloadPath = extra.DownloadPath;
                }
            }
        }

        /// <summary>
        /// 아이콘 타입
        /// </summary>
        public Int16? IconType { get; private set; }
        /// <summary>
        /// 아이콘
        /// </summary>
        public Int16? Icon { get; private set; }
        /// <summary>
        /// 수량
        /// </summary>
        public Int32? Quantity { get; private set; }
        public WWWFile.DownloadPath IconDownloadPath { get; private set; }

        /// <summary>
        /// 유효하면 TRUE, 아니면 FALSE
        /// </summary>
        public bool IsValid {
            get {
                // IconDownloadPath is not part of validity, so a valid item can still have no
                // image path.
                return (IconType.HasValue && Icon.HasValue && Quantity.HasValue) ? true : false;
            }
        }
    }
}
