// Stand-in for NativeGallery and NativeCamera (the device's photo picker and camera): hand back the file PickedImage / PictureFile names (set by the start); none = cancelled.
using System.IO;
using UnityEngine;

public static class NativeGallery
{
    /// <summary>The image file the user picks next; null: the user cancels.</summary>
    public static string PickedImage;

    public delegate void MediaPickCallback(string path);

    public static void GetImageFromGallery(MediaPickCallback callback, string title = "", string mime = "image/*")
    {
        Debug.Log("NativeGallery: " + title + " -> " + (PickedImage ?? "cancelled"));
        callback?.Invoke(PickedImage);
    }

    /// <summary>Null when the file is missing or not an image; a larger image is scaled down to maxSize on its longest side.</summary>
    public static Texture2D LoadImageAtPath(string imagePath, int maxSize = -1, bool markTextureNonReadable = true, bool generateMipmaps = true, bool linearColorSpace = false)
    {
        var texture = new Texture2D(2, 2);
        if (string.IsNullOrEmpty(imagePath) || !File.Exists(imagePath) || !texture.LoadImage(File.ReadAllBytes(imagePath)))
        {
            return null;
        }
        float scale = maxSize > 0 ? Mathf.Min(1f, (float)maxSize / Mathf.Max(texture.width, texture.height)) : 1f;
        if (scale < 1f)
        {
            int w0 = texture.width, h0 = texture.height, w = Mathf.RoundToInt(w0 * scale), h = Mathf.RoundToInt(h0 * scale);
            Color32[] source = texture.GetPixels32(), scaled = new Color32[w * h];
            for (int y = 0; y < h; y++)
                for (int x = 0; x < w; x++) scaled[y * w + x] = source[y * h0 / h * w0 + x * w0 / w];
            texture.Reinitialize(w, h);
            texture.SetPixels32(scaled);
        }
        return texture;
    }
}

public static class NativeCamera
{
    public enum Permission { Denied = 0, Granted = 1, ShouldAsk = 2 }

    /// <summary>The picture file the camera takes next; null: the user cancels.</summary>
    public static string PictureFile;

    public delegate void CameraCallback(string path);

    public static Permission TakePicture(CameraCallback callback, int maxSize = -1)
    {
        Debug.Log("NativeCamera: picture -> " + (PictureFile ?? "cancelled"));
        callback?.Invoke(PictureFile);
        return Permission.Granted;
    }

    public static Texture2D LoadImageAtPath(string imagePath, int maxSize = -1, bool markTextureNonReadable = true, bool generateMipmaps = true)
    {
        return NativeGallery.LoadImageAtPath(imagePath, maxSize, markTextureNonReadable, generateMipmaps);
    }

    public static bool CanOpenSettings() { return true; }

    public static void OpenSettings() { Debug.Log("NativeCamera: settings opened"); }
}
