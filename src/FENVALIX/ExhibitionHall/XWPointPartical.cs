/*
 * Particle effect shown at a point outside the Windows platform. Init tints two systems from the
 * model's HTML colour and sizes the effect from its radius, and UnLoad returns the object to the
 * pool.
 */
using UnityEngine;
namespace FENVALIX.ExhibitionHall
{
    /// <summary>
    /// 移动点路径特效;
    /// </summary>
    public class XWPointPartical : MonoBehaviour
    {
        public static string PrefabName = "Items/Point/XWPointPartical";
        private XWPointModel xwPointModel;
        public System.Action<XWPointModel> OnClicked;
        public ParticleSystem teleport;
        public ParticleSystem circle;
        public ParticleSystem glow;
        public ParticleSystem plight;
        public ParticleSystem glow2;
        private float localSize = 0.3f;
        public GameObject partical;
        public void Init(XWPointView parentView, XWPointModel _pointData)
        {
            xwPointModel = _pointData;
            this.transform.localPosition = Vector3.zero;
            this.transform.rotation = Quaternion.identity;
            // A colour that cannot be parsed leaves both materials as they were.
            if (ColorUtility.TryParseHtmlString(_pointData.color, out Color color))
            {
                plight.GetComponent<Renderer>().material.SetColor("_TintColor", color);
                glow.GetComponent<Renderer>().material.SetColor("_TintColor", color);
            }
            // The radius is scaled by 0.001; for example, 300 gives 0.3.
            this.SetScale(_pointData.radius *0.001f);
        }


        public void Show(bool value)
        {
            this.teleport.gameObject.SetActive(value);
            this.circle.gameObject.SetActive(value);
            this.glow.gameObject.SetActive(value);
            this.plight.gameObject.SetActive(value);
            this.glow2.gameObject.SetActive(value);
        }

        public void SetScale(float value)
        {
            // A zero size is replaced by 1.5. With 0.3, the root gets scale (0.3, 0.15, 0.3),
            // teleport and glow get 0.3, and circle, plight and glow2 get a start size of 1.5; the
            // circle and plight transforms are reset to 1.
            if (value == 0)
            {
                value = 0.15f*10f;
            }
            localSize = value;
            this.transform.localScale = Vector3.one.SetY(0.5f)* localSize;
            this.teleport.transform.localScale = Vector3.one *localSize;
            this.circle.transform.localScale = Vector3.one;
            this.circle.startSize = localSize*5f;
            this.glow.transform.localScale = Vector3.one * localSize;
            this.plight.transform.localScale = Vector3.one;
            this.plight.startSize = localSize*5;
            this.glow2.startSize = localSize*5;
        }

        public void UnLoad()
        {
            // The model reference is dropped before the object goes back to the pool.
            xwPointModel = null;
            MonoSingleton<PoolManager>.Instance.UnLoadItem(this.gameObject);
        }
    }
}
