/*
 * Saves the screen as a numbered PNG on Ctrl+P, SysReq, Print, Scroll Lock or F12, or when
 * SnapShot is called. The coroutine waits for the end of the frame, so the finished image is what
 * gets read back.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using System.IO;

public class ScreenCapturer : MonoBehaviour {

    // Update is called once per frame
    void Update() {

        if (((Input.GetKey(KeyCode.LeftControl) || Input.GetKey(KeyCode.RightControl)) && Input.GetKeyDown(KeyCode.P))
            || Input.GetKeyDown(KeyCode.SysReq) || Input.GetKeyDown(KeyCode.Print) || Input.GetKeyDown(KeyCode.ScrollLock)
            || Input.GetKeyDown(KeyCode.F12)) {

            SnapShot();
        }
    }

    public void SnapShot(bool with_alpha = false) {
        StartCoroutine(SnapShotScreen(with_alpha));
    }

    // スクリーンショットを取る
    private IEnumerator SnapShotScreen(bool with_alpha) {
        yield return new WaitForEndOfFrame();
        // スクリーンショットを取る
        var tex = new Texture2D(Screen.width, Screen.height, with_alpha ? TextureFormat.ARGB32 : TextureFormat.RGB24, false);
        tex.ReadPixels(new Rect(0f, 0f, Screen.width, Screen.height), 0, 0);
        tex.Apply();
        // pngとして保存する
        var bytes = tex.EncodeToPNG();
        Destroy(tex);
        int png_num = getFreePNGNum();
        var filename = getPNGName(png_num);
        // A relative name, so the file is written to the process's current working directory.
        File.WriteAllBytes(filename, bytes);
        Debug.Log("ScreenShot captured to '" + filename + "'");
    }

    // 保存できるファイル名を探す
    private int getFreePNGNum() {
        // Returns one past the highest existing number; for example, if snapshot004.png is the
        // highest, the result is 5. Gaps below that number are not reused, and with no file
        // present the result is 0.
        for (int i = 999; i >= 0; i--) {
            if (File.Exists(getPNGName(i))) {
                return i + 1;
            }
        }
        return 0;
    }

    private string getPNGName(int num) {
        // D3 pads to at least three digits: 7 gives snapshot007.png.
        return string.Format("snapshot{0:D3}.png", num);
    }

}
