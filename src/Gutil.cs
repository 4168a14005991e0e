/*
 * Static helpers for instantiating Resources prefabs under a parent, finding descendants by name,
 * clearing children, loading sprites and formatting counts. It derives from MonoBehaviour so
 * Instantiate and Destroy can be called unqualified.
 */
using UnityEngine;

public class Gutil : MonoBehaviour
{

  
       
    public static GameObject InstanceGameObject(string path,GameObject parent)
    {
        GameObject obj = null;
        // The path is relative to a Resources folder with no extension. A prefab missing from that
        // path leaves nothing to instantiate.
        obj = Instantiate(Resources.Load(path) as GameObject,parent.transform);
        // Position and scale are reset so the clone sits at the parent's local origin at unit
        // scale, whatever the prefab stored. Rotation is left as is.
        obj.transform.localPosition = Vector3.zero;
        obj.transform.localScale = Vector3.one;
        return obj;
    }

    public static GameObject InstanceGameObject(GameObject obj, GameObject parent)
    {
        GameObject go = Instantiate(obj, parent.transform);
        go.transform.localPosition = Vector3.zero;
        go.transform.localScale = Vector3.one;
        return go;
    }

    /// <summary>
    /// The search is depth-first in child order and returns the first match at any depth. The
    /// parent itself is never tested, and null means no descendant has the name.
    /// </summary>
    public static GameObject FindChirdInParent(string name,Transform parent)
    {
      
        for (int i = 0; i < parent.childCount; i++)
        {
            if (name == parent.GetChild(i).name)
            {
                return parent.GetChild(i).gameObject;
            }
            GameObject obj = FindChirdInParent(name, parent.GetChild(i));
            if (obj != null)
            {
                return obj;
            }
        }

        return null;
    
    }

    public static void ClearList(Transform tran)
    {
        // Unity defers Destroy to the end of the frame, so childCount does not shrink during the
        // loop and every child is reached.
        for (int i = 0; i < tran.childCount; i++)
        {
            Destroy(tran.GetChild(i).gameObject);
        }
    }

    public static Sprite GetUISprite(string spriteName)
    {
        Sprite sprite = null;
        sprite = Resources.Load("Sprite/UI/" + spriteName, typeof(Sprite)) as Sprite;
        if (sprite == null)
        {
            Debug.Log("<color=#00FFB5>Sprite</color>" + spriteName + " Not Found!!");
        }

        return sprite;
    }

    public static Sprite GetUISpriteByPath(string spriteName)
    {
        Sprite sprite = Resources.Load(spriteName, typeof(Sprite)) as Sprite;
        if (sprite == null)
        {
            Debug.Log("<color=#00FFB5>Sprite</color>" + spriteName + " Not Found!!");
        }

        return sprite;
    }

    public static GameObject CreateCamerRender(GameObject parent,int offsetIndex=0)
    {
        GameObject obj = InstanceGameObject("UI/CamerRenderTex", parent);
        // Each offset index sits 2000 units further along x, e.g. index 2 gives x 14000.
        obj.transform.localPosition = new Vector3(10000 + offsetIndex * 2000, 0, 0);
        obj.AddComponent<CameraRenderTex>();

        return obj;
    }

    public static GameObject CreateCoinBarUI(GameObject parent,bool ShowAds = false)
    {
        GameObject obj = Gutil.InstanceGameObject("UI/CoinBarUI",parent);
        CoinBarUI coinBar = obj.AddComponent<CoinBarUI>();
        coinBar.Init(ShowAds);
        obj.transform.localPosition = new Vector3(661,329,0);
        return obj;
    }

    public static string Addk(int num)
    {
        // Only values strictly above 1000 are shortened: 1000 prints as "1000" and 2500 as "2.5K",
        // with one decimal.
        if (num > 1000)
        {
            return (num / 1000f).ToString("f1") + "K";

        }

        return num.ToString();
    }


}
