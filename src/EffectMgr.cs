/*
 * Spawns effect prefabs loaded from the path "Effect/" + name through one lazily created shared
 * instance. ShowEffect and ShowEffectAtPos place the new object at a world position.
 * ShowEffectLocal passes the path and obj to Gutil.InstanceGameObject, then sets the local
 * position. Every result goes through Keep, which queues its destruction after lifeTime (one
 * second) unless isKeep is true.
 */
using UnityEngine;

/// <summary>
/// Shows the prefabs under Effect/. An effect is destroyed after a short while unless it is kept.
/// </summary>
public class EffectMgr
{
    private static EffectMgr instance;
    private float lifeTime = 1f;

    public static EffectMgr Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new EffectMgr();
            }
            return instance;
        }
    }

    public GameObject ShowEffect(string name, GameObject obj, Vector3 offset, bool isKeep = false)
    {
        // Only obj's position at this moment is used; the effect does not follow obj afterwards.
        return ShowEffectAtPos(name, obj, obj.transform.position + offset, isKeep);
    }

    public GameObject ShowEffectLocal(string name, GameObject obj, Vector3 localPos, bool isKeep)
    {
        GameObject effect = Gutil.InstanceGameObject("Effect/" + name, obj);
        effect.transform.localPosition = localPos;
        return Keep(effect, isKeep);
    }

    public GameObject ShowEffectAtPos(string name, GameObject obj, Vector3 worldPos, bool isKeep)
    {
        GameObject effect = Object.Instantiate(Resources.Load("Effect/" + name) as GameObject);
        effect.transform.position = worldPos;
        return Keep(effect, isKeep);
    }

    private GameObject Keep(GameObject effect, bool isKeep)
    {
        if (!isKeep)
        {
            Object.Destroy(effect, lifeTime);
        }
        return effect;
    }
}
