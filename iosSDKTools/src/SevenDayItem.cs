/*
 * Shows one reward grid cell. init stores the click target and the position. Update keeps the
 * quality effect hidden until the icon has a material, then cycles its frames while OpenEffect is
 * on. OnClick sends this GameObject to the target's Item_Click.
 */
using UnityEngine;

/// <summary>
/// 奖励物品格子：图标、数量、品质特效；点击时把自己发给目标对象的 Item_Click
/// </summary>
public class SevenDayItem : MonoBehaviour
{
    public UITexture ItemTex;       //图标
    public UILabel Num;             //数量
    public UISprite ItemEffect;     //品质特效
    public int TypeID;              //物品类型ID
    public int Pos;                 //物品位置
    public string EffectColor = string.Empty;  //特效颜色(精灵名前缀)
    public int mEffectID;           //特效当前帧
    public bool OpenEffect;         //是否播放特效
    public bool StartLoading;       //图标加载中，加载完才播放特效

    private const int EffectFrames = 4;
    private const float EffectTime = 0.1f;
    private GameObject mTarget;
    private float mTime;

    public void init(GameObject target, int pos)
    {
        mTarget = target;
        Pos = pos;
    }

    void Update()
    {
        // Loading counts as finished once ItemTex has a material; only then may the effect show.
        if (StartLoading && ItemTex.material != null)
        {
            StartLoading = false;
        }
        bool show = OpenEffect && !StartLoading;
        // SetActive is called only when the wanted state differs from the current one, not on
        // every frame.
        if (ItemEffect.gameObject.activeSelf != show)
        {
            ItemEffect.gameObject.SetActive(show);
        }
        if (show)
        {
            mTime += Time.deltaTime;
            if (mTime >= EffectTime)
            {
                mTime = 0f;
                // Frames wrap 0, 1, 2, 3, 0 every 0.1 s; with EffectColor "gold" the sprite names
                // run from "gold_0" to "gold_3".
                mEffectID = (mEffectID + 1) % EffectFrames;
            }
            ItemEffect.spriteName = EffectColor + "_" + mEffectID;
        }
    }

    void OnClick()
    {
        if (mTarget != null)
        {
            // SendMessage requires a receiver by default, so the target must define Item_Click.
            mTarget.SendMessage("Item_Click", gameObject);
        }
    }
}
