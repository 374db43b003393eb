/*
 * Shows one image on a pooled quad and keeps its QJImageModel. Init parents and places the quad
 * hidden, ReplaceImgBackVO swaps in a texture and copies the fetched image and element data into
 * the model, and UnLoad frees the texture and returns the object to the pool.
 */
using FENVALIX.ExhibitionHall;
using UnityEngine;
using UnityEngine.UI;

namespace _Test.SyraTro
{
    public class BrateRelItem : MonoBehaviour
    {
        public static string PrefabName = "Items/BrateRelItem";
        public QJImageModel model;
        public SelectImageAbility ablity;
        public MeshRenderer render;
        public Vector2 maxSize;
        // Use this for initialization
        void Start()
        {
            
        }

        public void ReplaceImgBackVO(ImgBackVO imgBackVO, BaoElementBackVO element, Vector2 size,Texture2D texture)
        {
            
                // The old texture is destroyed before the new one is set, so each replaced texture
                // is freed instead of staying in memory.
                if (render.material.mainTexture != null)
                {
                    Destroy(render.material.mainTexture);
                    Resources.UnloadUnusedAssets();
                }
                
                render.material.mainTexture = texture;
                render.material.SetTexture("_EmissionMap", texture);
                ablity.model = model;
                model.imageVo = imgBackVO;
                model.elementId = element.unitId;
                model.note = element.description;
                model.size = size;
                model.imgName = element.title;
                // A Vector2 converts to a Vector3 with z set to 0, so the quad's z scale becomes
                // 0.
                transform.localScale = size;
                
                // The item is visible only while it has a texture; passing a null texture hides
                // it.
                if (render.material.mainTexture != null)
                {
                    this.gameObject.SetActive(true);
                }
                else
                {
                    this.gameObject.SetActive(false);
                }
           
        }

        public void Init(Transform parent,QJImageModel model)
        {
            ablity.model = model;
            maxSize = model.size;
            
            this.model = model;
            transform.SetParent(parent);
            transform.localPosition = model.position;
            // Turns the quad 180 degrees about Y; it stays hidden until ReplaceImgBackVO gives it
            // a texture.
            transform.localRotation=Quaternion.Euler(0,180,0);
            this.gameObject.SetActive(false);
        }
        
        public void UnLoad()
        {
            if (render.material.mainTexture != null)
            {
                Destroy(render.material.mainTexture);
                Resources.UnloadUnusedAssets();
            }
            PoolManager.Instance.UnLoadItem(this.gameObject, true);
        }

    }
}
