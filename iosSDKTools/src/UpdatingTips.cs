/*
 * Shows a modal prompt with one or two buttons and reports the choice through click, which the
 * owner must assign before any button is pressed. setShow hides the panel for noshow, stores the
 * type and lays out the buttons. Each button hides the panel and then calls click with its answer
 * and the stored type.
 */
using UnityEngine;

public class UpdatingTips : MonoBehaviour {

    public enum Type
    {
        nonet,
        netchoice,
        updating,
        noshow
    }
    public delegate void onclick(bool isYes , Type showType);
    public const float offsetx = 171f;
    public UILabel textInfo;
    public GameObject yesb;
    public GameObject nob;
    public onclick click;
    private Type showType;
    public void setShow(Type showType ,string info){
        gameObject.SetActive(showType == Type.noshow ? false : true);
        this.showType = showType;
        textInfo.text = info;

        // nonet gets a single centred confirm button; netchoice and updating show both, placed
        // symmetrically at plus and minus offsetx.
        switch (showType)
        {
            case Type.nonet:
                setButtonShow(true);
                break;
            case Type.netchoice:
            case Type.updating:
                setButtonShow(false);
                break;
            default:
                break;
        }
    }
    private void setButtonShow(bool isOne)
    {
        if (isOne)
        {
            Vector3 tmp = yesb.transform.localPosition;
            yesb.transform.localPosition = new Vector3(0, tmp.y, tmp.z);
            nob.SetActive(false);
        }
        else{
            nob.SetActive(true);
            Vector3 tmp = yesb.transform.localPosition;
            yesb.transform.localPosition = new Vector3(-offsetx, tmp.y, tmp.z);
            tmp = nob.transform.localPosition;
            nob.transform.localPosition = new Vector3(offsetx, tmp.y, tmp.z);
            
        }
    }

    public void clickyesb()
    {
        gameObject.SetActive(false);
        click(true , showType);
    }

    public void clicknob()
    {
        gameObject.SetActive(false);
        click(false, showType);
    }

}
