/*
 * Shows a craft skill rise by storing the attribute and setting the icon to the sprite that
 * GameData maps to its item type.
 */
using UnityEngine;
using UnityEngine.UI;

public class CraftSkillRiseAttributeDrawer : SkillAttributeDrawer
{
    public CraftSkillRiseAttribute attribute;

    public Image itemIcon;
    public RectTransform itemRect;


    public override void Draw(object _attribute)
    {
        attribute = (CraftSkillRiseAttribute)_attribute;

        itemIcon.sprite = GameData.instance.itemTypeSprites[attribute.itemType];
    }

    public override void OnClose()
    {
    }
}
