// Stand-ins for the packages the game uses, none served by a registry: the tween component
// (DG.Tweening), the two camera filters, post-processing, ads and the secure prefs. Each keeps the
// state the game reads or sets and the few rules it relies on.
using System;
using System.Globalization;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    /// <summary>A tween that fades its target's alpha (a Graphic or SpriteRenderer) to endValue
    /// over duration, in scaled time. Without a target it only runs its time.</summary>
    public class DOTweenAnimation : MonoBehaviour
    {
        public string id;
        public Component target;
        public float endValue;
        public float duration;
        public bool isPlaying;
        float from, elapsed;
        bool complete;

        float alpha
        {
            get => target is Graphic g ? g.color.a : target is SpriteRenderer s ? s.color.a : 0;
            set
            {
                if (target is Graphic g) g.color = new Color(g.color.r, g.color.g, g.color.b, value);
                else if (target is SpriteRenderer s) s.color = new Color(s.color.r, s.color.g, s.color.b, value);
            }
        }

        void Update()
        {
            if (!isPlaying) return;
            elapsed += Time.deltaTime;
            float t = duration > 0 ? Math.Min(1, elapsed / duration) : 1;
            alpha = from + (endValue - from) * t;
            if (t >= 1) { isPlaying = false; complete = true; }
        }

        void Restart()
        {
            from = alpha;
            elapsed = 0;
            isPlaying = true;
            complete = false;
        }

        void Play()
        {
            if (!isPlaying && !complete) Restart();
        }

        DOTweenAnimation[] OwnWithId(string id) => gameObject.GetComponents<DOTweenAnimation>().Where(t => t.id == id).ToArray();
        static DOTweenAnimation[] AllWithId(string id) => FindObjectsOfType<DOTweenAnimation>().Where(t => t.id == id).ToArray();

        public void DOPlayById(string id) { foreach (var t in OwnWithId(id)) t.Play(); }
        public void DORestartById(string id) { foreach (var t in OwnWithId(id)) t.Restart(); }
        public void DOPlayAllById(string id) { foreach (var t in AllWithId(id)) t.Play(); }
        public void DORestartAllById(string id) { foreach (var t in AllWithId(id)) t.Restart(); }
    }
}

public class CameraFilterPack_TV_CompressionFX : MonoBehaviour
{
    public float Parasite;
}

public class CameraFilterPack_Color_Chromatic_Aberration : MonoBehaviour
{
    public float Offset;
}

namespace UnityEngine.PostProcessing
{
    public class PostProcessingModel
    {
        public bool enabled;
    }

    public class PostProcessingProfile : Object
    {
        public PostProcessingModel vignette = new PostProcessingModel();
        public PostProcessingModel bloom = new PostProcessingModel();
    }

    public static class GraphicsUtils
    {
        public static void Destroy(Object obj)
        {
            if (obj != null) Object.Destroy(obj);
        }
    }
}

namespace UnityEngine.Advertisements
{
    /// <summary>Always ready; showing an ad only logs it.</summary>
    public static class Advertisement
    {
        public static bool IsReady() => true;
        public static void Show() => Debug.Log("Advertisement: an ad was shown");
    }
}

/// <summary>Secure prefs: ints and floats stored in PlayerPrefs as strings, AES-encrypted with a
/// key made from the password and salt.</summary>
public static class ZPlayerPrefs
{
    static byte[] key, iv;

    public static void Initialize(string password, string salt)
    {
        var bytes = Rfc2898DeriveBytes.Pbkdf2(password, Encoding.UTF8.GetBytes(salt), 1000, HashAlgorithmName.SHA256, 48);
        key = bytes.Take(32).ToArray();
        iv = bytes.Skip(32).ToArray();
    }

    static string Get(string name)
    {
        var stored = PlayerPrefs.GetString(name, null);
        if (stored == null) return null;
        using var aes = Aes.Create();
        aes.Key = key;
        return Encoding.UTF8.GetString(aes.DecryptCbc(Convert.FromBase64String(stored), iv));
    }

    static void Set(string name, string value)
    {
        using var aes = Aes.Create();
        aes.Key = key;
        PlayerPrefs.SetString(name, Convert.ToBase64String(aes.EncryptCbc(Encoding.UTF8.GetBytes(value), iv)));
    }

    public static int GetInt(string name) => int.Parse(Get(name) ?? "0", CultureInfo.InvariantCulture);
    public static void SetInt(string name, int value) => Set(name, value.ToString(CultureInfo.InvariantCulture));
    public static float GetFloat(string name) => float.Parse(Get(name) ?? "0", CultureInfo.InvariantCulture);
    public static void SetFloat(string name, float value) => Set(name, value.ToString(CultureInfo.InvariantCulture));
}
