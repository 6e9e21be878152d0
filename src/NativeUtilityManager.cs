/*
 * Singleton that asks NativeUtility once whether this is an illegal-authority device, then caches
 * and logs the answer. It can also open an OK dialog showing the matching text.
 */
using UnityEngine;
using System.Collections.Generic;

public class NativeUtilityManager : ga.SingletonMono<NativeUtilityManager>
{
    bool m_bCheck = false;
    bool m_bIllegalAuthorityDevice = false;

    protected override void initializeSingleton()
    {

    }

    public void CheckIllegalAuthorityDevice()
    {
        if (m_bCheck)
        {
            return;
        }
        m_bCheck = true;
        m_bIllegalAuthorityDevice = NativeUtility.IsIllegalAuthorityDevice();
        Debug.Log("@@@@@@ bIllegalAuthorityDevice:" + m_bIllegalAuthorityDevice);
    }

    /// <summary>
    /// Returns false until CheckIllegalAuthorityDevice has run, since the flag is only set there.
    /// </summary>
    public bool IsIllegalAuthorityDevice()
    {
        return m_bIllegalAuthorityDevice;
    }

    public void SetupDialogIllegalAutorityDevice()
    {
        List<DialogWindow.TextData> textData = new List<DialogWindow.TextData>();
        DialogWindow.TextData t1 = new DialogWindow.TextData();
        
        t1.ObjName = "Txt";
        string str = AppStringDefine.TEXT_ILLEGAL_AUTORITY_DEVICE;
        t1.Text += string.Format(str);
        textData.Add(t1);

        DialogWindowUtil.OpenWindow(DialogWindowManager.eType.S_OK, textData, 0, "se_002B", "se_003");
    }

}
