/*
 * Shared helpers on a singleton component: canvas size queries, weighted and plain random picks,
 * DOTween fade and scale effects, time-span text, and internet and time checks. The internet and
 * time checks run as coroutines on the singleton instance, so that instance must exist before
 * GetTime or HasInternet is called. The component also keeps static named lists of lines and
 * spheres that OnDrawGizmos draws on each gizmo pass. DrawLine and DrawSphere replace an entry
 * with the same name in place, so calling them every frame moves one gizmo instead of adding more.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class FUtils : SinglentonMonoBehaviour<FUtils> {
    public class GizmosSphere 
    {
        public string name;
        public Vector3 p;
        public float r;
        public Color color;
        public bool isWired = true;
    }

    public class GizmosLine 
    {
        public string name;
        public Vector3 a;
        public Vector3 b;
        public Color color;
    }

    /// <summary>
    /// Static so the static Draw helpers can fill them; Awake recreates both, dropping earlier
    /// entries.
    /// </summary>
    public static List<GizmosLine> lines;
    public static List<GizmosSphere> spheres;

    public const string SERVER_URL = "http://game-server.example/";

    public static string DATA_PATH { get { return Application.persistentDataPath + "/"; } }
    public static string BUNDLE_ID { get { return Application.identifier; } }

    public bool FileExists(string path) 
    {
        return System.IO.File.Exists(path);
    }

    public static Vector2 ActualCanvasSize() 
    {
        if (GameCanvas.instance != null)
        { 
            return GameCanvas.instance.sizeGetCanvas.sizeDelta;
        }

        return new Vector2(720, 1280);
    }

    /// <summary>
    /// Keeps the reference width and derives the height from the live canvas aspect: a 720-wide
    /// reference on a 1080 by 2400 canvas (ratio 0.45) gives 720 by 1600. Needs
    /// GameCanvas.instance, which ActualCanvasSize does not.
    /// </summary>
    public static Vector2 TargetCanvasSize()
    {
        var canvasScaler = GameCanvas.instance.sizeGetCanvas.GetComponent<CanvasScaler>();
        var screenRatio = GameCanvas.instance.sizeGetCanvas.sizeDelta.x / GameCanvas.instance.sizeGetCanvas.sizeDelta.y;
        var canvasSize = new Vector2(canvasScaler.referenceResolution.x, canvasScaler.referenceResolution.x / screenRatio);

        return canvasSize;
    }

    /// <summary>
    /// Triangle peak over 0..1: 0 and 1 give 0, 0.5 gives 1 and 0.25 gives 0.5; inputs outside that
    /// range go negative.
    /// </summary>
    public static float OneUpDownFunc(float value) 
    {
        return 1.0F - 2 * Mathf.Abs(value - 0.5F);
    }

    /// <summary>
    /// Expands each value into as many copies as its weight and picks one uniformly: values {5, 9}
    /// with chances {1, 3} build [5, 9, 9, 9], so 9 comes up 3 times in 4. chances must be at least
    /// as long as values. Weights of zero or less add nothing, and if every weight is zero the list
    /// is empty and the indexing throws.
    /// </summary>
    public static int GetValueWithChance(int[] values, int[] chances) 
    {
        var newValues = new List<int>();

        for (var i = 0; i < values.Length; i++) 
        {
            for (var u = 0; u < chances[i]; u++) 
            {
                newValues.Add(values[i]);
            }
        }

        return newValues[UnityEngine.Random.Range(0, newValues.Count)];
    }
    
    public static void Fade(UnityEngine.UI.Graphic image, bool activate, float endValue, float duration = 0.3F) 
    {
        // Completing earlier tweens first runs a pending fade-out's deactivation before this call
        // reactivates the object.
        image.DOKill(true);

        if (activate) 
        {
            image.gameObject.SetActive(true);
        }

        image.DOFade(activate ? endValue : 0F, duration).OnComplete(() => 
        {
            if (!activate) 
            {
                image.gameObject.SetActive(false);
            }
        });
    }

    public static void PunchScale(Transform t, float amplitude = 0.1F, float duration = 0.3F, int vibrato = 10, int elasticity = 1) 
    {
        // Finishing earlier scale tweens first makes the punch a fraction of the settled scale:
        // scale 2 and amplitude 0.1 punch by 0.2.
        t.DOComplete();
        t.DOPunchScale(t.localScale * amplitude, duration, vibrato, elasticity);
    }

    public static void Appear(Transform t, float amplitude = 0.1F, float duration = 0.2F, int vibrato = 10, int elasticity = 1) 
    {
        // Completing a running Appear first restores full size, so startScale is never an already
        // shrunken value. The object then jumps to 30 percent and eases back.
        t.DOComplete();
        
        var startScale = t.localScale;
        
        t.localScale *= 0.3F;

        t.DOScale(startScale, duration).SetEase(Ease.InOutExpo).OnComplete(() => 
        {
            
        });
    }

    /// <summary>
    /// Shows only the two largest units: 3 min 7 s gives 03m 07s, 1 h 5 min 30 s gives 01h 05m, and
    /// 2 d 3 h gives 02d 03h.
    /// </summary>
    public static string    FormatTimeSpan(TimeSpan  span)                  
    {
        if (span.Days == 0)
        { 
            if (span.Hours == 0)
            { 
                return string.Format("{0:00}m {1:00}s", span.Minutes, span.Seconds);
            }

            return string.Format("{0:00}h {1:00}m", span.Hours, span.Minutes);
        } 

        return string.Format("{0:00}d {1:00}h", span.Days, span.Hours);
    }

    public static void      GetTime(bool fromInternet, Action<bool, DateTime> onCheckComplete)
    {
        SinglentonMonoBehaviour<FUtils>.instance.StartCoroutine(InternalGetTime(fromInternet, onCheckComplete));                            
    }

    /// <summary>
    /// Without fromInternet nothing yields before the callback, so it runs inside the GetTime call
    /// with false and the local time. Otherwise the coroutine requests a page and parses the
    /// response's Date header. Success is reported only when the request had no error and that
    /// header exists; in every other case the local time captured at the start is passed with
    /// false.
    /// </summary>
    private static IEnumerator InternalGetTime(bool fromInternet, Action<bool, DateTime> onCheckComplete) 
    {
        bool didSucceed = false;
        DateTime realTime = DateTime.Now;
        if (fromInternet) 
        {
            WWW req = new WWW("https://google.com");
            yield return req;

            
            string timeAsString = null;

            var hasInternet = req.error == null;

            if (hasInternet) 
            {
                var haveHeader = req.responseHeaders.TryGetValue("Date", out timeAsString);

                if (haveHeader) 
                {
                    realTime = DateTime.Parse(timeAsString);

                    didSucceed = true;
                }
            }

            req.Dispose();
        }
                
        onCheckComplete?.Invoke(didSucceed, realTime);
                
        yield break;
    }

    public static void      HasInternet(Action<bool> onCheckComplete) 
    {
        SinglentonMonoBehaviour<FUtils>.instance.StartCoroutine(InternalHasInternet(onCheckComplete));
    }

    /// <summary>
    /// Any error on the request counts as no connection; the request is disposed before the
    /// callback runs.
    /// </summary>
    private static IEnumerator InternalHasInternet(Action<bool> onCheckComplete) 
    {
        WWW req = new WWW("https://google.com");
        yield return req;

        var hasInternet = req.error == null;
        req.Dispose();

        onCheckComplete?.Invoke(hasInternet);

        yield break;
    }

    /// <summary>
    /// Converts pixels to a 0..1 screen fraction: (540, 960) on a 1080 by 1920 screen gives (0.5,
    /// 0.5).
    /// </summary>
    public static Vector2   ScreenNormalizedCoord               (Vector2 pixelPosition) 
    {
        return new Vector2((pixelPosition.x / Screen.width), (pixelPosition.y / Screen.height));
    }

    public static int       RandomSign()
    {
        // The integer Range excludes its top, so it yields 0 or 1, which maps to -1 or 1.
        return UnityEngine.Random.Range(0, 2) * 2 - 1;
    }

    /// <summary>
    /// Returns the first element the comparer accepts, or null when none does.
    /// </summary>
    public static T         Get<T>(ref T[] elements, Func<T, bool> comparer) where T : class
    { 
        for (int i = 0; i < elements.Length; i++) 
        {
            if (comparer(elements[i])) 
            {
                return elements[i];
            } 
        }

        return null;
    }

    public static T         Get<T>(ref List<T> elements, Func<T, bool> comparer) where T : class
    {
        for (int i = 0; i < elements.Count; i++)
        {
            if (comparer(elements[i]))
            {
                return elements[i];
            }
        }

        return null;
    }

    /// <summary>
    /// An empty list makes Range(0, 0) return 0, and the indexing then throws.
    /// </summary>
    public static T         GetRandomFromList<T>(List<T> items)                     
    {
        return items[UnityEngine.Random.Range(0, items.Count)];
    }

    public static T         GetRandomFromList<T>(params T[] args)                   
    {
        return args[UnityEngine.Random.Range(0, args.Length)];
    }

    protected override void Awake()
    {
        base.Awake();

        lines = new List<GizmosLine>();
        spheres = new List<GizmosSphere>();
    }

    /// <summary>
    /// Each entry sets Gizmos.color before drawing, because that color stays set for later draws.
    /// </summary>
    private void OnDrawGizmos()
    { 
        if (lines != null)
        {
            foreach (var l in lines) 
            { 
                Gizmos.color = l.color;
                Gizmos.DrawLine(l.a, l.b);
            }
        }

        if (spheres != null)
        {
            foreach (var s in spheres) 
            {
                Gizmos.color = s.color;

                if (s.isWired)
                { 
                    Gizmos.DrawWireSphere(s.p, s.r);
                } else 
                {
                    Gizmos.DrawSphere(s.p, s.r);
                }
            }
        }
    }

    public static void DrawLine(Vector3 a, Vector3 b, Color c, string _name)
    { 
        if (lines == null)
        {
            lines = new List<GizmosLine>();
        }

        // Names are matched with string equality, so two calls with the same name keep one line
        // that holds the newest endpoints and color.
        if (LinesIndex(_name) != -1)
        { 
            lines[LinesIndex(_name)] = new GizmosLine()
            {
                a = a, 
                b = b, 
                color = c, 
                name = _name
            };          
        } else 
        { 
            lines.Add(new GizmosLine()
            {
                a = a,
                b = b,
                color = c,
                name = _name
            });
        }
    }

    public static void DrawSphere(Vector3 position, float radius, Color _color, string _name, bool _isWired = true) 
    {
        if (spheres == null)
        {
            spheres = new List<GizmosSphere>();
        }

        if (SphereIndex(_name) != -1)
        {
            spheres[SphereIndex(_name)] = new GizmosSphere()
            {
                p = position,
                r = radius,
                isWired = _isWired,
                name = _name, 
                color = _color
            };                        
        }
        else
        {
            spheres.Add(new GizmosSphere()
            {
                p = position,
                r = radius,
                isWired = _isWired,
                name = _name,
                color = _color
            });
        }
    }

    public static int LinesIndex(string _name) 
    {
        if (lines != null)
        { 
            for (var i = 0; i < lines.Count; i++)
            { 
                if (lines[i].name == _name) 
                {
                    return i;
                }
            }
        }

        return -1;
    }

    public static int SphereIndex(string _name)
    {
        if (spheres != null)
        {
            for (var i = 0; i < spheres.Count; i++)
            {
                if (spheres[i].name == _name)
                {
                    return i;
                }
            }
        }

        return -1;
    }

}
