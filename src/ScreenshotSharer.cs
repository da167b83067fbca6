/*
 * Captures the crash view and shares it. CaptureScreen waits 0.01 s, then MakeJPG waits for the
 * end of the frame, renders cam into its target texture, copies it into a new Texture2D, appends
 * it to gif, shows it in crashedIMG and writes it as JPG to _outputPath. ShareGifWithText passes
 * that path and the score to NativeShare. MakeTheGif and ShowGif work from finalGif, encoding its
 * frames to the same path or cycling them on crashedIMG.
 */
using UnityEngine;
using UnityEngine.UI;
using System.IO;
using GifEncoder;
using System.Collections;
using System.Collections.Generic;
using UnityEngineInternal;

public class ScreenshotSharer : MonoBehaviour
{

    private string _outputPath;

    [Space]

    public Camera cam;

    //RenderTextureKeys
    public int _width = 600;
    public int _height = 400;
    public int gifAmountDegress;

    //TextureKeys
    public Texture2D capturedScreenshot;
    public RenderTexture screenshotRT;
    public string gifPath = string.Empty;

    //FileKeys
    public string gifName ="shared.gif";

    //ManagerKeys
    private GameManager gameManager;
    public RawImage crashedIMG;

    //GifKeys
    public List<Texture2D> gif = new List<Texture2D>();
    public List<Texture2D> finalGif = new List<Texture2D>();

    public float captureTime;
    public float gifRepeatTime;
    private float capturePeriod;
    private float gifPeriod;

    private bool can;
    public int medium;

    private bool gifMaked;

    private WaitForEndOfFrame frameEndWait = new WaitForEndOfFrame();

    // Start is called before the first frame update
    void Start()
    {
        // Every writer and sharer uses this one path, so each capture, F-key screenshot or GIF
        // overwrites the previous file.
        _outputPath = Application.persistentDataPath +"/"+ gifName;

        gifMaked = false;

        gameManager = FindObjectOfType<GameManager>();

        can = true;

        gifPeriod = 100;

        Debug.Log(_outputPath);
    }

    // Update is called once per frame
    void Update()
    {

        if (Input.GetKeyDown(KeyCode.F))
        {
            // F saves a full-screen capture as JPG to the same path and destroys the texture after
            // encoding.
            Texture2D screenTaken = ScreenCapture.CaptureScreenshotAsTexture(1);

            byte[] screen2JPG = screenTaken.EncodeToJPG();

            File.WriteAllBytes(_outputPath, screen2JPG);

            Destroy(screenTaken);
        }

    }

    public void CaptureScreen()
    {
        StartCoroutine(DelayCapture());
    }

    IEnumerator CRCaptureScreenshot()
    {
        yield return frameEndWait;

        // Does nothing when no render texture is assigned; RenderTexture.active is set back to
        // null afterwards.
        if (screenshotRT != null)
        {
            RenderTexture.active = screenshotRT;
            capturedScreenshot = new Texture2D(screenshotRT.width, screenshotRT.height, TextureFormat.RGB24, false);
            capturedScreenshot.ReadPixels(new Rect(0, 0, screenshotRT.width, screenshotRT.height), 0, 0);
            capturedScreenshot.Apply();

            gif.Add(capturedScreenshot);

            RenderTexture.active = null;
        }
    }

    public Texture2D GetScreenshotTexture()
    {
        return capturedScreenshot;
    }

    IEnumerator MakeJPG()
    {

        yield return frameEndWait;

        // The previously active render texture is saved and restored afterwards, so other
        // rendering keeps its target.
        var currentRT = RenderTexture.active;

        RenderTexture.active = cam.activeTexture;
        cam.Render();
        
        // Requires cam.targetTexture to be set, since the texture size is taken from it.
        capturedScreenshot = new Texture2D(cam.targetTexture.width, cam.targetTexture.height, TextureFormat.RGB24, false);
        capturedScreenshot.ReadPixels(new Rect(0, 0, cam.targetTexture.width, cam.targetTexture.height), 0, 0);
        capturedScreenshot.Apply();

        gif.Add(capturedScreenshot);

        RenderTexture.active = currentRT;

        crashedIMG.texture = capturedScreenshot;


        byte[] bytes = capturedScreenshot.EncodeToJPG();
        File.WriteAllBytes(_outputPath, bytes);

    }

    IEnumerator DelayCapture()
    {
        yield return new WaitForSeconds(0.01f);

        StartCoroutine(MakeJPG());
    }

    void MakeTheGif()
    {
        AnimatedGifEncoder e = new AnimatedGifEncoder(_outputPath);
        // Every frame gets the same delay of 100, set once before frames are added; Finish then
        // writes the file.
        e.SetDelay(100);

        for (int i = 0; i < finalGif.Count; i++)
        {
            e.AddFrame(finalGif[i]);
        }

        e.Finish();

        Debug.Log("Gif hecho!");
    }

    public void ShareGifWithText()
    {
        string screenshotbody = string.Empty;
        string imagebody = string.Empty;
        string screenshotsubject= string.Empty;
        string screenshotchooserText= "Select sharing app";

        imagebody = "Test subject.";

        screenshotbody = "CRASHY ROAD CRASHED! SCORED " + GameManager.instance.score.ToString("F0") + " #CrashyRoad";

        // Shares whatever file was last written to _outputPath, with the current score in the text.
        NativeShare.Share(screenshotbody, _outputPath, screenshotsubject, imagebody, "image/jpg", true, screenshotchooserText);
    }

    /// <summary>
    /// Polls every 0.2 s until the file exists, then shares it as PNG; if the file never appears it
    /// keeps waiting.
    /// </summary>
    private IEnumerator delayedShare(string screenShotPath,string text)
    {

        while (!File.Exists(screenShotPath))
        {
            yield return new WaitForSeconds(.2f);
        }

        NativeShare.Share(text, screenShotPath, string.Empty, string.Empty, "image/png", true, string.Empty);
    }

    IEnumerator ShowGif()
    {

        // Shows each finalGif frame for 0.07 s once and leaves the last frame on screen; an empty
        // list leaves the image unchanged.
        WaitForSeconds wait = new WaitForSeconds(0.07f);
        for (int i = 0;i < finalGif.Count; i ++)
        {
            crashedIMG.texture = finalGif[i];
            yield return wait;
        }

        

    }
}
