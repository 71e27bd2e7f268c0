/*
 * Captures the screen and shares it. ShareXP and ShareRushModeEnd both start
 * ShareScreenshotForAndroid. That coroutine swaps in the share-only UI, grabs the frame and saves
 * it as a timestamped PNG. Outside the editor it then sends an Android ACTION_SEND intent through
 * JNI, and finally restores the UI. PostScreenshot does the same capture but passes the texture to
 * an iOS social-sharing singleton instead of saving a file.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using SA.iOS.Social;
using SA.Common.Pattern;
using UnityEngine.UI;


public class ShareManager : MonoBehaviour
{
    public GameObject noShareParts;
    public GameObject iconOnXP;
    public GameObject iconOnRushMode;
    
    private bool isProcessing;

    public void ShareXP()
    {
        StartCoroutine(ShareScreenshotForAndroid(false));
    }

    public void ShareRushModeEnd()
    {
        StartCoroutine(ShareScreenshotForAndroid(true));
    }

    private IEnumerator PostScreenshot(bool isRushModeEnd)
    {
        AnalyticLogManager.ShareCount();
        // The flag decides which UI is toggled: rush mode shows iconOnRushMode; otherwise
        // noShareParts is hidden and iconOnXP is shown. The same pair is reversed after capture.
        if(isRushModeEnd)
            iconOnRushMode.SetActive(true);
        else
        {
            noShareParts.SetActive(false);
            iconOnXP.SetActive(true);
        }

        // ReadPixels has to run after rendering finishes, and waiting also lets the icon changes
        // above appear in the captured frame.
        yield return new WaitForEndOfFrame();
        int width = Screen.width;
        int height = Screen.height;
        // RGB24 drops alpha, and this texture has no mipmaps.
        Texture2D tex = new Texture2D(width, height, TextureFormat.RGB24, false);
        // Read screen contents into the texture
        tex.ReadPixels(new Rect(0, 0, width, height), 0, 0);
        tex.Apply();

        Singleton<IOSSocialManager>.Instance.ShareMedia(isRushModeEnd ? "My good rank at Rush Mode of 'alisio'" : "I have higher XP on 'alisio'", tex);

        if (isRushModeEnd)
            iconOnRushMode.SetActive(false);
        else
        {
            noShareParts.SetActive(true);
            iconOnXP.SetActive(false);
        }
    }

    public IEnumerator ShareScreenshotForAndroid(bool isRushModeEnd)
    {
        AnalyticLogManager.ShareCount();
        if (isRushModeEnd)
            iconOnRushMode.SetActive(true);
        else
        {
            noShareParts.SetActive(false);
            iconOnXP.SetActive(true);
        }
        yield return new WaitForEndOfFrame();

        //Create a Texture2D with the size of the rendered image on the screen
        Texture2D screenTexture = new Texture2D(Screen.width, Screen.height, TextureFormat.RGB24, true);
        //Save the image to the Texture2D
        screenTexture.ReadPixels(new Rect(0, 0, Screen.width, Screen.height), 0, 0);
        screenTexture.Apply();
        yield return new WaitForEndOfFrame();

        //Encode it as a PNG
        byte[] dataToSave = screenTexture.EncodeToPNG();
        // The texture is freed once the PNG bytes exist; only the byte array is used after this.
        Destroy(screenTexture);

        //Save it to a file
        string destination = Path.Combine(Application.persistentDataPath, System.DateTime.Now.ToString("yyyy-MM-dd-HHmmss") + ".png");
        // The file name has one-second precision, so two shares within the same second write to
        // the same file.
        File.WriteAllBytes(destination, dataToSave);

        // In the editor the PNG is still written, but no intent is sent.
        if (!Application.isEditor)
        {
            //Create the Intent and put the image in it
            AndroidJavaClass intentClass = new AndroidJavaClass("android.content.Intent");
            AndroidJavaObject intentObject = new AndroidJavaObject("android.content.Intent");
            intentObject.Call<AndroidJavaObject>("setAction", intentClass.GetStatic<string>("ACTION_SEND"));

            AndroidJavaClass uriClass = new AndroidJavaClass("android.net.Uri");
            AndroidJavaObject uriObject = uriClass.CallStatic<AndroidJavaObject>("parse", "file://" + destination);
            intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_STREAM"), uriObject);
            //Add a default message
            intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_TEXT"), isRushModeEnd ? "My good rank at Rush Mode of 'alisio'" : "I have higher XP on 'alisio'");
            intentObject.Call<AndroidJavaObject>("setType", "image/png");

            //Open the native activity for using Android Sharing
            AndroidJavaClass unity = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject currentActivity = unity.GetStatic<AndroidJavaObject>("currentActivity");
            // The coroutine does not wait for the share to finish; it goes straight on to restore
            // the UI.
            currentActivity.Call("startActivity", intentObject);
        }

        isProcessing = false;

        if (isRushModeEnd)
            iconOnRushMode.SetActive(false);
        else
        {
            noShareParts.SetActive(true);
            iconOnXP.SetActive(false);
        }
    }
}
