/*
 * Scrolls a RawImage's texture by shifting its uvRect each frame at HorizontalSpeed and
 * VerticalSpeed per second. The uvRect size comes from the element's size.
 */
using UnityEngine;
using UnityEngine.UI;

public class RawImageMove : MonoBehaviour
{
    public float HorizontalSpeed;
    public float VerticalSpeed = 5;
    public bool NeedMoveUV = true;

    private RawImage mRawImage;
    private RectTransform mRectTran;

    public bool NeedSelfAdaption = false;
    private float width;
    private float heigth;

    void Start()
    {
        mRawImage = this.gameObject.GetComponent<RawImage>();
        mRectTran = this.gameObject.GetComponent<RectTransform>();
        if (this.NeedSelfAdaption)
        {
            // With self adaption the UV size is rect size over texture size, so a 200-wide rect
            // showing a 100-wide texture gets UV width 2.
            width = mRectTran.rect.width / mRawImage.mainTexture.width;
            heigth = mRectTran.rect.height / mRawImage.mainTexture.height;
        }
        else
        {
            width = mRectTran.rect.width / 8;
            heigth = 1;
        }
        mRawImage.uvRect = new Rect(mRawImage.uvRect.x, mRawImage.uvRect.y, width, heigth);
    }


    void Update()
    {
        if (this.NeedSelfAdaption)
        {
            width = mRectTran.rect.width / mRawImage.mainTexture.width;
            heigth = mRectTran.rect.height / mRawImage.mainTexture.height;
        }
        else
        {
            // Without self adaption Update takes width from sizeDelta.x divided by 10, while Start
            // used rect width divided by 8; height stays 1.
            width = mRectTran.sizeDelta.x / 10;
            heigth = 1;
        }
        if (this.NeedMoveUV)
        {
            mRawImage.uvRect = new Rect(mRawImage.uvRect.x - Time.deltaTime * HorizontalSpeed, mRawImage.uvRect.y - Time.deltaTime * VerticalSpeed, width, heigth);
        }
    }
}
