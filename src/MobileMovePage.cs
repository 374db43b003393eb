using System;

/// <summary>
/// Mobile Move Page
/// </summary>
public class  MobileMovePage: _Test.SyraTro.BasePage
{
    /// <summary>
    /// Page Name
    /// </summary>
    public static string PageName = "MobileMovePage";
    
    /// <summary>
    /// Close
    /// </summary>
    public override void Hide()
    {
        this.gameObject.SetActive(false);
    }
    
    /// <summary>
    /// Show Page
    /// </summary>
    /// <param name="args">Parameters for Arguments</param>
    /// <param name="action">Call Back</param>
    public override void Show(object args, Action<object> action)
    {
        this.gameObject.SetActive(true);
    }
}
