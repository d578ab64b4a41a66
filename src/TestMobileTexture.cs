/*
 * FullScreenPlay saves the local pose, sets the global flag and runs LateUpdate at once; while
 * fullScreenBool is true, LateUpdate then keeps the object 10 units ahead of ARCamera each frame,
 * after other movement. CloseFullScreenPlay puts back the saved pose.
 */
using UnityEngine;

//视频全屏切换：全屏时视频停在 AR 摄像机正前方，退出时回到原位（层级不变，BtnEvent 按路径查找它）
public class TestMobileTexture : MonoBehaviour
{
    public bool fullScreenBool = false;

    private Vector3 oldPosition;
    private Quaternion oldRotation;

    public void FullScreenPlay()
    {
        GlobalManager.VideoPlayFullScreenMode = true;
        oldPosition = transform.localPosition;
        oldRotation = transform.localRotation;
        LateUpdate();
    }

    public void CloseFullScreenPlay()
    {
        transform.localPosition = oldPosition;
        transform.localRotation = oldRotation;
    }

    void LateUpdate()
    {
        if (!fullScreenBool)
            return;
        // 平面正面朝向摄像机
        Transform cam = GameObject.Find("ARCamera").transform;
        transform.position = cam.position + cam.forward * 10;
        // Euler -90 on X turns the plane's local up into the camera's backward direction.
        transform.rotation = cam.rotation * Quaternion.Euler(-90, 0, 0);
    }
}
