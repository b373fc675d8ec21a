/*
 * Share button. On press it falls back to ShareSheetManager.Instance if none is assigned. On
 * release it saves a screenshot named from the manager plus .png, passes the score as text and
 * opens the share sheet.
 */
using UnityEngine;
using NordeVex.Social;

public class FacebookButton : MenuButton
{
    public Sprite Up, Down;
    public ShareSheetManager m_share;

    void OnMouseDown()
    {
        if(m_share == null)
        {
            m_share = ShareSheetManager.Instance;
        }
        GetComponent<SpriteRenderer>().sprite = Down;
        bumpDown();
    }

    void OnMouseUp()
    {
        ScreenCapture.CaptureScreenshot(m_share.m_screenshot_name + ".png");
        GetComponent<SpriteRenderer>().sprite = Up;
        m_share.setValue(Manager.GetScore().ToString());
        bumpUp();
        m_share.showShareSheet();
    }
}
