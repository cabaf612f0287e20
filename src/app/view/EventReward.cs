/*
 * Shows one event reward as a texture with an optional count overlay. Refresh loads the texture,
 * hides every overlay, then turns on the label and mark that suit the reward's IconType.
 */
namespace com.quaretra.superstar.app.view 
{
  using System;
  using UnityEngine;
  using com.quaretra.superstar.client.model.type;

  public class EventReward : View
  {
    public UISpriteColorGroup colorGroup;
    public BoxCollider textureBoxCllider;
    public UITexture texture;
    public UILabel normalLabel; //制服ドリンク
    public UILabel specialLabel;//シークレットカード
    public UISprite sprite;     //シークレットカードマーク
    public Profile profile;     //バースデイ

    public void Refresh(Param p)
    {
      //テクスチャの切り替え
      this.texture.gameObject.SetActive(true);
      this.texture.SetTexture(p.texturePath, false, true);

      // Everything is hidden first so a reused view keeps nothing from an earlier reward; profile
      // is not turned back on in this method.
      this.normalLabel.gameObject.SetActive(false);
      this.specialLabel.gameObject.SetActive(false);
      this.sprite.gameObject.SetActive(false);
      this.profile.gameObject.SetActive(false);

      // Types other than NORMAL and CARD show the texture alone. A giftCount of "3" shows as "3"
      // for NORMAL and as "x3" for CARD together with the mark sprite.
      if (p.giftType == IconType.NORMAL)
      {
        this.normalLabel.gameObject.SetActive(true);
        this.normalLabel.text = p.giftCount;
      }
      else if (p.giftType == IconType.CARD)
      {
        this.specialLabel.gameObject.SetActive(true);
        this.specialLabel.text = "x" + p.giftCount;
        this.sprite.gameObject.SetActive(true);
      }
      return;
    }

    //----------------------------------------
    // 以下public subclass
    //----------------------------------------
    public class Param : IDisposable
    {
      public IconType giftType;
      public string   giftCount;
      public TexturePath texturePath;

      public void Dispose()
      {
        this.giftType = IconType.NORMAL;
        this.giftCount = null;
        this.texturePath = default(TexturePath);
      }
    }
  }

}
