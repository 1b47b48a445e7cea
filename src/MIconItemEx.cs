/*
 * Displays one buff as an icon with optional description text and a tooltip on tap. SetBuff must
 * run before UpdateUI or the click handler. Both read the buff's icon, description key and effect
 * value from the Buff config table by that id.
 */
using UnityEngine;
using System;

public class MIconItemEx : MonoBehaviour
{
    public UIWidget widget;
    public UISprite iconSprite;
    public UILabel labelText;

    private int _buffID;
    private int _buffType;
    
    private bool bTipActive = false;

    public void SetBuff(int id, int buffType)
    {
        _buffID = id;
        _buffType = buffType;
    }

    /// <summary>
    /// 用于外部获取buffType类型
    /// </summary>
    /// <value>The type of the buff.</value>
    public int buffType
    {
        get
        {
            return _buffType;
        }
    }

    public void UpdateUI(bool bShowDesc)
    {
        // Icon sprite names are the configured icon value with a buff_ prefix.
        string icon = "buff_" + GameConfig.GeneralConfig[ConfigTableName.Buff][_buffID.ToString()][Buff_Conf.icon];
        iconSprite.spriteName = icon;
        string text = string.Empty;
        if (bShowDesc)
        {
            bTipActive = false;
            string textDesc = GameConfig.GeneralConfig[ConfigTableName.Buff][_buffID.ToString()][Buff_Conf.des];
            text = I2.Loc.ScriptLocalization.Get(textDesc);
            // Only these buff types fill a format placeholder with the parsed effect value; other
            // descriptions are used as localized.
            if (_buffType == 6 || _buffType == 1 || _buffType == 9)
            {
                float value = float.Parse(GameConfig.GeneralConfig[ConfigTableName.Buff][_buffID.ToString()][Buff_Conf.eff_val]);
                text = string.Format(text, value);
            }
        }
        else
        {
            // With descriptions hidden, the label is set to an empty string.
            bTipActive = true;
        }
        labelText.text = text;
    }

    public void OnBtnClickBuffTip()
    {
        string textDesc = GameConfig.GeneralConfig[ConfigTableName.Buff][_buffID.ToString()][Buff_Conf.des];
        String text = I2.Loc.ScriptLocalization.Get(textDesc);
        if (_buffType == 6 || _buffType == 1 || _buffType == 9)
        {
            float value = float.Parse(GameConfig.GeneralConfig[ConfigTableName.Buff][_buffID.ToString()][Buff_Conf.eff_val]);
            text = string.Format(text, value);
        }
        EditorTooltip.Tooltip(text, iconSprite.GetComponent<UIWidget>(), false, EditorTooltip.CornerType.CB, EditorTooltip.TextOverflow.ResizeFreely);
    }
}
