using FENVALIX.ExhibitionHall;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Panoramic link Settings
/// </summary>
public class PanoramaLinkRawImage : MonoBehaviour
{
    /// <summary>
    /// 拖事件
    /// </summary>
    public static string DragEvent = "PanoramaLinkRawImage";

    /// <summary>
    /// Forwards the drag data unchanged; listeners subscribe by the DragEvent name.
    /// </summary>
    public void OnDrag(PointerEventData eventData)
    {
        NotificationCenter.Instance.SendNotification(DragEvent, eventData);
    }
}
