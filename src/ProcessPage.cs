using _Test.SyraTro;
using FENVALIX.ExhibitionHall;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Progress Page
/// </summary>
public class ProcessPage : BasePage
{
    /// <summary>
    /// The Name of the Page
    /// </summary>
    public static string PageName = "ProcessPage";

    /// <summary>
    /// Shows the progress value of a project when loading or saving it through HTTP
    /// </summary>
    public Image ProcessFill;

    /// <summary>
    /// Displays the uploaded content description when the project is being uploaded
    /// </summary>
    public Text processDesc;

    /// <summary>
    /// Replaced by whatever ProcessShow receives.
    /// </summary>
    private ProcessData processData = new ProcessData();
    
    /// <summary>
    /// Register a progress event
    /// </summary>
    public void Register()
    {
        NotificationCenter.Instance.AddListener(NetApiBase.NET_API_PROCESS_EVENT, ProcessShow);
        NotificationCenter.Instance.AddListener(NetApiBase.NET_API_FINISHED_EVENT, ProcessHide);
        NotificationCenter.Instance.AddListener(NetApiBase.NET_API_ERROR_EVENT, ProcessError);
    }

    /// <summary>
    /// Logout event
    /// </summary>
    public void UnRegister()
    {
        NotificationCenter.Instance.RemoveListener(NetApiBase.NET_API_PROCESS_EVENT, ProcessShow);
        NotificationCenter.Instance.RemoveListener(NetApiBase.NET_API_FINISHED_EVENT, ProcessHide);
        NotificationCenter.Instance.RemoveListener(NetApiBase.NET_API_ERROR_EVENT, ProcessError);
    }

    /// <summary>
    /// Hide the current interface
    /// </summary>
    public override void Hide()
    {
        gameObject.SetActive(false);
    }


    /// <summary>
    /// Set panel status
    /// </summary>
    /// <param name="value">状态</param>
    public void SetActive(bool value)
    {
        // Only turning on an already active panel is skipped; turning off always runs.
        if (value && gameObject.activeSelf)
        {
            return;
        }

        gameObject.SetActive(value);
    }

    /// <summary>
    /// 显示Progress Page
    /// </summary>
    /// <param name="args">参数</param>
    /// <param name="action">回调</param>
    public override void Show(object args, System.Action<object> action)
    {
        gameObject.SetActive(true);
        // Each Show resets the fill to empty; the description is kept when args is null.
        ProcessFill.fillAmount = 0.0f;
        if (args != null)
        {
            processDesc.text = args.ToString();
        }
    }

    /// <summary>
    /// Updated Progress
    /// </summary>
    /// <param name="value">进度值</param>
    public void UpdateProcess(float value)
    {
        ProcessFill.fillAmount = value;
    }

    /// <summary>
    /// Updated Progress
    /// </summary>
    /// <param name="value">进度值</param>
    /// <param name="str">描述</param>
    public void UpdateProcess(float value, string str)
    {
        gameObject.SetActive(true);
        processDesc.text = str;
        ProcessFill.fillAmount = value;
    }

    /// <summary>
    /// Updated文件上传进度
    /// </summary>
    /// <param name="fileName">文件名称</param>
    /// <param name="value">Progress Value</param>
    public void UpdateProcess(string fileName, float value)
    {
        // value is printed as given with a percent sign, so callers pass 0 to 100, while the
        // fillAmount overloads take 0 to 1.
        processDesc.text = $"上传文件[{fileName}]中，进度为[{value}%]";
    }

    /// <summary>
    /// Show Progress Frame
    /// </summary>
    /// <param name="args"></param>
    private void ProcessShow(object args)
    {
        // The notification argument must be a ProcessData; any other type makes the `as` cast
        // yield null and the next line throws.
        processData = args as ProcessData;
        UpdateProcess(processData.process, processData.description);
    }

    /// <summary>
    /// Hide Progress Frame
    /// </summary>
    /// <param name="args"></param>
    private void ProcessHide(object args)
    {
        // Any finished request hides the panel, even when several requests are in progress.
        Hide();
    }

    /// <summary>
    /// Errors during network requests
    /// </summary>
    private void ProcessError(object args)
    {
    }
}

public class ProcessData
{
    public string description;
    /// <summary>
    /// Fraction from 0 to 1, assigned directly to fillAmount.
    /// </summary>
    public float process = 0.0f;
}
