/*
 * Hooks OnButtonClick onto every UIButton under this object, inactive ones included, when Start
 * runs. Each click becomes a command chosen by the clicked button's BtnPurposeDataHolder. The
 * static Instance is set in Awake and cleared when the application quits.
 */
using UnityEngine;
using System;

public class BtnPurposeDispatch : MonoBehaviour
{
    public event EventHandler ClickBuyJewel;

    private static BtnPurposeDispatch _instance;
    public static BtnPurposeDispatch Instance
    {
        get
        {
            return _instance;
        }
    }

    private void FindAllButtons()
    {
        var btns = GetComponentsInChildren<UIButton>(true);

        foreach (var btn in btns)
        {
            if (btn != null)
            {
                EventDelegate.Add(btn.onClick, OnButtonClick);
            }
        }
    }

    private ICommand CreateClickCommand(BtnPurposeType purpose)
    {
        switch (purpose)
        {
            case BtnPurposeType.StartRun:
                return new StartRun();
            default:
                return new EmptyClickCmd();
        }

    }

    private void Awake()
    {
        _instance = this;
    }

    void Start()
    {
        FindAllButtons();
    }

    void Update()
    {

    }

    void OnApplicationQuit()
    {
        _instance = null;
    }

    public void OnButtonClick()
    {
        // UIButton.current is the button whose click is being handled; buttons without a purpose
        // holder are ignored.
        BtnPurposeDataHolder btnPurposeDataHolder = UIButton.current.gameObject.GetComponent<BtnPurposeDataHolder>();

        if (btnPurposeDataHolder != null)
        {
            ICommand command = ButtonCmdFactory.CreateBtnCmd(btnPurposeDataHolder.Purpose);
            try
            {
                // A failing command is logged by its message only, so the click handler itself
                // does not throw.
                command.Do();
            }
            catch (Exception e)
            {
                UnitySingleton<DebugManager>.Instance.LogError(e.Message);
            }

        }
    }
}
