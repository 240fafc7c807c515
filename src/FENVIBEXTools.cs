/*
 * Static helpers shared by the game. They cover component lookups that log or test instead of
 * failing quietly, and wrappers over Unity's Random with inclusive upper bounds. There are also
 * collection helpers for adding, picking and shuffling, and parenting and instantiation helpers.
 * Others load XML from Resources and parse numbers with defaults, and some set a UI tweener to a
 * start value before playing it. The methods keep no state of their own and act only on their
 * arguments. The IEnumerator variants are run with StartCoroutine and end once the tweener they
 * drive or watch is no longer enabled.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using UnityEngine;

public static class FENVIBEXTools
{
    static public T GetSafeComponent<T>(this GameObject obj) where T : MonoBehaviour
    {
        // A missing component is logged as an error, but null is still returned, so callers must
        // check.
        T comp = obj.GetComponent<T>();

        if (comp == null)
            Debug.LogError("Could not find component of type " + typeof(T) + " on object " + obj);

        return comp;
    }

    static public T GetSafeComponent<T>(this Component comp) where T : MonoBehaviour
    {
        T retComp = comp.GetComponent<T>();

        if (retComp == null)
            Debug.LogError("Could not find component of type " + typeof(T) + " on object " + comp.gameObject);

        return retComp;
    }

    static public bool HasComponent<T>(this Component comp) where T : MonoBehaviour
    {
        // A null component counts as having no component instead of throwing.
        if(comp == null)
            return false;
        
        return comp.GetComponent<T>() != null;
    }
    static public bool HasComponent(this Component comp, Type componentType)
    {
        if (comp == null)
            return false;

        return comp.GetComponent(componentType) != null;
    }

    public static T ParseEnumFromString<T>(this string strVal)
    {
        try{
            // Enum.Parse is case-sensitive and throws on null, empty or unknown names. Every such
            // failure is logged and turned into default(T), which is the enum's zero value.
            return (T) Enum.Parse(typeof(T), strVal);
        }
        catch(Exception e)
        {
            Debug.Log("Unable to parse enum from string Val: "+strVal+" Reason: "+e);

            return default(T);
        }        
    }

    static public bool HasComponent<T>(this Component comp, Func<T, bool> filterFunc) where T : MonoBehaviour
    {
        if (comp == null)
            throw new ArgumentNullException("Component cannot be null");

        if (filterFunc == null)
            throw new ArgumentNullException("Filter function cannot be null");

        // Checks every component of type T on the object and returns true at the first one the
        // filter accepts.
        T[] comps = comp.GetComponents<T>();
        if (comps == null || comps.Length == 0)
            return false;

        for (int i = 0; i < comps.Length; i++)
        {
            if(comps[i] != null && filterFunc(comps[i]))
                return true;
        }

        return false;
    }

    // Randomization based on Unity random.
    public static float RandomPercent()
    {
        // Both ends are inclusive for the float overload, so exactly 0 or 1 can come back.
        return UnityEngine.Random.Range(0.0f, 1.0f);        
    }

    public static int RandomInt( int min, int maxInc )
    {
        // Unity's integer Range excludes its maximum, so the +1 makes maxInc reachable.
        // RandomInt(1, 6) returns 1 through 6.
        return UnityEngine.Random.Range(min, maxInc + 1);
    }

    public static int RandomVariance( int mid, int range)
    {
        // Returns a value in mid ± range inclusive. RandomVariance(10, 3) yields 7 through 13.
        return UnityEngine.Random.Range(mid - range, mid + range + 1);
    }

    public static T GetMonobehaviourFromInterface<T>(object theInterface) where T : MonoBehaviour
    {
        // Anything that is not a MonoBehaviour yields null. Otherwise T is looked up on the same
        // GameObject, so it may be a different component than the one passed.
        MonoBehaviour mono = theInterface as MonoBehaviour;

        if (mono == null)
            return null;

        return mono.GetComponent<T>();
    }

    public static IEnumerator CoroutineAnimateLocalPosition(Transform toAnimate, Vector3 finalPos, float dur)
    {
        float percentage = 0;
        float animateStart = Time.time;
        Vector3 startPos = toAnimate.localPosition;

        // Vector3.Lerp clamps, and percentage is measured from the start time. With dur 2, one
        // second in gives 0.5.
        while (percentage < 1.0f)
        {
            toAnimate.localPosition = Vector3.Lerp(startPos, finalPos, percentage);
            yield return null;
            percentage = (Time.time - animateStart) / dur;
        }

        // The loop exits as soon as percentage reaches 1 without applying that last value, so the
        // final position is set exactly here.
        toAnimate.localPosition = finalPos;
    }

    public static void ParentObject(GameObject parent, GameObject child)
    {
        ParentObject(parent, child, Vector3.zero, Quaternion.identity, Vector3.one);
    }

    public static void ParentObject(GameObject parent, GameObject child, Vector3 localPosition, Quaternion localRotation, Vector3 localScale)
    {
        // A null child is ignored. A null parent leaves the current parent alone, but the local
        // transform values are still applied.
        if (child == null)
            return;

        Transform t = child.transform;

        if (parent != null)
        {
            // Assigning parent keeps the world pose, so the local position, rotation and scale set
            // below override it.
            t.parent = parent.transform;
            // The child takes the parent's layer; its own children keep theirs.
            child.layer = parent.layer;
        }
        
        t.localPosition = localPosition;
        t.localRotation = localRotation;
        t.localScale = localScale;
    }

    public static GameObject InstantiateAtWorld(GameObject parent, GameObject prefab, Vector3 worldPos, Quaternion worldRot)
    {
        // The object is spawned at the world pose first. Parenting afterward keeps that pose, and
        // only scale is reset to one.
        var instantiatedObject = UnityEngine.Object.Instantiate(prefab, worldPos, worldRot) as GameObject;

        if (instantiatedObject != null && parent != null)
        {
            instantiatedObject.transform.parent = parent.transform;
            instantiatedObject.transform.localScale = Vector3.one;
            instantiatedObject.layer = parent.layer;
        }

        return instantiatedObject;
    }

    static public void AddRangeSafe<T>(this ICollection<T> us, IEnumerable<T> collection)
    {
        // Either argument being null makes this a no-op. Duplicates are added as they come.
        if (us == null || collection == null) return;

        foreach (T t in collection)
        {
            us.Add(t);
        }
    }

    static public void AddUniqueItem<T>(this ICollection<T> us, T item)
    {
        // Membership uses the collection's own equality check, so items already present are
        // skipped.
        if (us.Contains(item))
            return;

        us.Add(item);
    }

    static public T GetRandomElement<T>(this IEnumerable<T> collection)
    {
        if (collection == null)
            return default(T);

        // Count() may walk the sequence, and ElementAt may walk it again, for non-list inputs.
        int count = collection.Count();
        
        if (count == 0)
            return default(T);

        if (count == 1)
            return collection.First();

        // The index runs from 0 to count-1 because the integer Range maximum is exclusive.
        return collection.ElementAt(UnityEngine.Random.Range(0, count));
    }

    static public T GetRandomElementAndRemove<T>(this ICollection<T> collection)
    {
        T val = GetRandomElement(collection);

        // Remove takes out one item equal to the pick, and on an empty collection it is called
        // with default(T).
        collection.Remove(val);

        return val;
    }
    
    static public void Randomize<T>(this IList<T> collection)
    {
        if (collection == null)
            return;

        T A = default(T); T B = default(T); int swapIndex = -1;
        for (int i = 0; i < collection.Count; i++)
        {
            // Each position i is swapped with an index chosen from the whole list, which may be i
            // itself.
            swapIndex = UnityEngine.Random.Range(0, collection.Count);

            A = collection[i];
            B = collection[swapIndex];

            collection[swapIndex] = A;
            collection[i] = B;
        }
    }

    public static XElement GetXElementFromAsset(string filePath)
    {
        // The path is relative to a Resources folder and has no file extension.
        TextAsset xmlAsset = Resources.Load<TextAsset>(filePath);

        if (xmlAsset == null)
        {
            Debug.LogError("Unable to locate " + filePath);
            return null;
        }

        // Malformed XML makes XElement.Parse throw; that exception is not caught here.
        XElement xml = XElement.Parse(xmlAsset.text);

        // The parsed tree keeps its own copy of the text, so the asset can be unloaded right away.
        Resources.UnloadAsset(xmlAsset);

        return xml;
    }

    public static bool TryParseInt(this XElement element, out int val, int defaultValue = -1)
    {
        if (element == null)
        {
            val = defaultValue;
            return false;
        }

        // TryParse sets val to 0 on failure, so it is overwritten with the default to honor the
        // documented fallback.
        if (!int.TryParse(element.Value, out val))
        {
            val = defaultValue;
            return false;
        }

        return true;
    }

    public static bool TryParseFloat(this XElement element, out float val, float defaultVal = -1f)
    {
        if (element == null)
        {
            val = defaultVal;
            return false;
        }

        // float.TryParse follows the current culture's number format.
        if (!float.TryParse(element.Value, out val))
        {
            val = defaultVal;
            return false;
        }

        return true;
    }

    public static void StartTween(this TweenPosition tween, Vector3 start, Vector3 end)
    {
        StartTween(tween, start, end, tween.duration);
    }

    public static void StartTween(this TweenPosition tween, Vector3 start, Vector3 end, float dur)
    {
        // Setting value first moves the target to start at once, before the tweener's first
        // update.
        tween.value = start;
        tween.from = start;
        tween.to = end;
        tween.duration = dur;
        // A factor of 0 restarts from the start even if the tween was mid-play or finished.
        tween.tweenFactor = 0f;
        tween.PlayForward();
    }

    public static void StartTween(this TweenScale tween, Vector3 start, Vector3 end, float dur)
    {
        tween.value = start;
        tween.from = start;
        tween.to = end;
        tween.duration = dur;
        tween.tweenFactor = 0f;
        tween.PlayForward();
    }

    public static IEnumerator CoroutineStartTween(this TweenScale tween, Vector3 start, Vector3 end, float dur)
    {
        tween.value = start;
        tween.from = start;
        tween.to = end;
        tween.duration = dur;
        tween.tweenFactor = 0f;

        tween.PlayForward();

        // Yields one frame per check until the tweener's enabled flag goes false.
        while (tween.enabled)
            yield return null;
    }

    public static IEnumerator CoroutineStartTween(this TweenPosition tween, Vector3 start, Vector3 end, float dur)
    {
        tween.value = start;
        tween.from = start;
        tween.to = end;
        tween.duration = dur;
        tween.tweenFactor = 0f;

        tween.PlayForward();

        while (tween.enabled)
            yield return null;
    }

    public static IEnumerator CoroutineDisableObjectAfterTweenCompletion(GameObject go, UITweener tweenToWaitOn)
    {
        while (tweenToWaitOn.enabled)
            yield return null;

        // The object is only deactivated after the watched tweener has stopped being enabled.
        go.gameObject.SetActive(false);
    }

    public static void ResetPlayForward(this UITweener tween)
    {
        tween.tweenFactor = 0;
        tween.PlayForward();
    }

    public static void ResetPlayReverse(this UITweener tween)
    {
        // A factor of 1 puts the tween at its end, so reverse play runs back to the start.
        tween.tweenFactor = 1;
        tween.PlayReverse();
    }

    public static IEnumerator CoroutinePlayForward(this UITweener tween)
    {
        tween.PlayForward();

        while (tween.enabled)
            yield return null;
    }

    public static IEnumerator CoroutinePlayReverse(this UITweener tween)
    {
        tween.PlayReverse();

        while (tween.enabled)
            yield return null;
    }

    public static void StartTween(this TweenScale tween, Vector3 start, Vector3 end)
    {
        tween.value = start;
        tween.from = start;
        tween.to = end;
        tween.ResetToBeginning();
        tween.PlayForward();
    }

    public static void StartTween(this TweenRotation tween, Vector3 start, Vector3 end)
    {
        // The tweener's value is a rotation, while from and to stay Euler angles in degrees.
        tween.value = Quaternion.Euler(start);
        tween.from = start;
        tween.to = end;
        tween.ResetToBeginning();
        tween.PlayForward();
    }

    public static void StartTween(this TweenColor tween, Color start, Color end)
    {
        tween.value = start;
        tween.from = start;
        tween.to = end;
        tween.ResetToBeginning();
        tween.PlayForward();
    }

    public static void StartTween(this TweenAlpha tween, float start, float end)
    {
        tween.value = start;
        tween.from = start;
        tween.to = end;
        tween.ResetToBeginning();
        tween.PlayForward();
    }

    public static void StartTween(this TweenTransform tween, Transform start, Transform end)
    {
        // No value is set here because the transform endpoints define the pose, and
        // ResetToBeginning applies the start.
        tween.from = start;
        tween.to = end;
        tween.ResetToBeginning();
        tween.PlayForward();
    }
}
