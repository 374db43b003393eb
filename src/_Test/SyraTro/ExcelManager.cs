/*
 * Downloads spreadsheet files referenced by the current exhibition hall record and turns the first
 * sheet of each into strings. On desktop, GetExcelDataByName picks a record field by name, finds
 * one row, and passes the header and that row through OnReceiveExcelData to the caller's action.
 * On mobile, GetAPPExcelData starts one download per spreadsheet field and fills the matching
 * public dictionary, keyed by each row's first cell. Instance is set in Awake, so it exists only
 * once this component has awoken.
 */
using FlexFramework.Excel;
using FENVALIX.ExhibitionHall;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.Networking;
namespace _Test.SyraTro
{
/// <summary>
/// 此类用来读取指定的excel数据;
/// </summary>

public class ExcelManager : MonoBehaviour
{

    /// <summary>
    /// 读出excel数据回调函数
    /// </summary>
    System.Action<string> getDataCallBack;
    public static ExcelManager Instance;
    void Awake()
    {
        Instance = this;
    }
    /// <summary>
    /// 服务器响应端返回excel数据
    /// </summary>
    /// <param name="str"></param>
    public void OnReceiveExcelData(string str)
    {
        Debug.LogError("服务器返回的字符串是：" + str);
        // An empty string and the literal sheetNone both end here without calling the action.
        // SendUrl passes an empty string when the URL, the download or the row lookup fails.
        if (string.IsNullOrEmpty(str)||str=="sheetNone")
        {
            Debug.LogError("获取excel表数据失败");
            return;
        }
        if (getDataCallBack==null)
        {
            Debug.LogError("回调函数是空值");
        }
        getDataCallBack?.Invoke(str);
    }
  public void GetExcelDataByName(string workSheet, string sheetName, string picName, System.Action<string> action)
    {
        // 桌面端：下载景站记录中名为workSheet的表，取首列为picName的一行
        System.Reflection.FieldInfo field = typeof(ExhibitionHallBackVO).GetField(workSheet.Trim());
        StartCoroutine(SendUrl(field == null ? null : field.GetValue(GameManager.Instance.currentExhibitionHall) as string, picName, action));
    }
    /// <summary>
    /// 表头行与该行各自以|连接，中间以`分隔，交给回调
    /// </summary>
    IEnumerator SendUrl(string _url, string picName, System.Action<string> action)
    {
        string str = "";
        if (!string.IsNullOrEmpty(_url))
        {
            using (UnityWebRequest www = UnityWebRequest.Get(ExhibitionHallConst.RESOURCES_URL + _url))
            {
                yield return www.SendWebRequest();
                if (www.error == null && www.responseCode == 200)
                {
                    List<Row> list = new List<Row>(new WorkBook(www.downloadHandler.data)[0]);
                    // The first row whose first cell text equals picName is used, and list[0] is
                    // taken as the header. A picName equal to the header's first cell therefore
                    // returns the header twice.
                    Row row = list.Find(r => r.Count > 0 && r[0].ToString() == picName);
                    if (row != null)
                    {
                        // For the header id,name and the row p1,lamp, the result is
                        // id|name`p1|lamp.
                        str = JoinRow(list[0]) + "`" + JoinRow(row);
                    }
                }
            }
        }
        // The action is stored immediately before OnReceiveExcelData reads it in the same step, so
        // each request delivers its result to its own action.
        getDataCallBack = action;
        OnReceiveExcelData(str);
    }
    string JoinRow(Row row)
    {
        string[] cells = new string[row.Count];
        for (int j = 0; j < row.Count; j++)
        {
            cells[j] = row[j].ToString();
        }
        return string.Join("|", cells);
    }


    void Start()
    {
        
    }


    public void GetAPPExcelData()
    {
        if (ExhibitionHallTool.IsMobilePlat)
        {
            ExhibitionHallBackVO exhibitionHallVO = GameManager.Instance.currentExhibitionHall;
            StartCoroutine(SendUrl(exhibitionHallVO.elementExcel,elementExcelDic));
            StartCoroutine(SendUrl(exhibitionHallVO.elementInfoExcel, elementInfoExcelDic));
            StartCoroutine(SendUrl(exhibitionHallVO.elementLinkElementExcel, elementLinkElementExcelDic));
            StartCoroutine(SendUrl(exhibitionHallVO.elementSaleExcel, elementSaleExcelDic));
            StartCoroutine(SendUrl(exhibitionHallVO.hiddenImageExcel, hiddenImageExcelDic));
            StartCoroutine(SendUrl(exhibitionHallVO.viewExcel, viewExcelDic));
            StartCoroutine(SendUrl(exhibitionHallVO.imageExcel, siteImageExcelDic));
        }
    }
    /// <summary>
    /// In the mobile variant an empty URL is skipped and an error is logged. Only a 200 response is
    /// parsed into the given dictionary.
    /// </summary>
    IEnumerator SendUrl(string _url, Dictionary<string,string> dic)
    { if (!string.IsNullOrEmpty(_url))
        {

        
        using (UnityWebRequest www = UnityWebRequest.Get(ExhibitionHallConst.RESOURCES_URL + _url))
        {
            yield return www.SendWebRequest();
            if (www.error != null)
            {
                Debug.LogError(www.error);
            }
            else if (www.responseCode == 200)
            {
                dataStream = new MemoryStream(www.downloadHandler.data);
                LoadGuideData(www.downloadHandler.data,dic);
            }
        }
        }
    }
    private void LoadGuideData(byte[] bytes,Dictionary<string,string> dic)
    {
        if (bytes.Length == 0)
            return;

        WorkBook workBook = new WorkBook(bytes);
        // Only the first sheet of the workbook is read.
        if (workBook.Count < 1)
            return;
        InitNoviceGuideRectTransform(workBook[0],dic);
    }

    private void InitNoviceGuideRectTransform(IEnumerable<Row> rows,Dictionary<string,string> dic)
    {
        List<Row> list = new List<Row>(rows);
        // Row 0 is the header and is processed too, so it also gets an entry keyed by its own
        // first cell.
        for (int i = 0; i < list.Count; i += 1)
        {
            string value = "";
         
                // Columns from index 4 on are paired with the header name of the same column, and
                // empty cells are skipped. With headers Title and Price in columns 4 and 5 and a
                // row A01 … Lamp, "", the entry for A01 is Title:`Lamp`.
                for (int j = 4; j < list[i].Count; j++)
                {
                    if (!string.IsNullOrEmpty(list[i][j].ToString()))
                    {
                        value = value + list[0][j].ToString() + ":`" + list[i][j].ToString() + "`";
                    }
                   
                }
                // A repeated column 0 value, or a second load into the same dictionary, replaces
                // the earlier entry.
                dic[list[i][0].ToString()] = value;
            
        }
    }
    /// <summary>
    /// GetAPPExcelData fills these, one dictionary per spreadsheet field, each keyed by the text in
    /// column 0.
    /// </summary>
    public Dictionary<string, string> elementExcelDic = new Dictionary<string, string>();
    public Dictionary<string, string> elementInfoExcelDic = new Dictionary<string, string>();
    public Dictionary<string, string> elementLinkElementExcelDic = new Dictionary<string, string>();
    public Dictionary<string, string> elementSaleExcelDic = new Dictionary<string, string>();
    public Dictionary<string, string> hiddenImageExcelDic = new Dictionary<string, string>();
    public Dictionary<string, string> viewExcelDic = new Dictionary<string, string>();
    public Dictionary<string, string> siteImageExcelDic = new Dictionary<string, string>();
    Stream dataStream;
}
}
