/*
 * Shows a power change: Init sets the new power and the signed difference, and Update counts
 * mShowTime down each frame, destroying the object when it runs out or when mRemove is set.
 */
using UnityEngine;

/// <summary>
/// 战力变化的动画：显示新战力和增减，显示一段时间或被新的动画替换时移除
/// </summary>
public class PowerAnimation : MonoBehaviour
{
    public UILabel mPowerLabel;
    public UILabel mChangeLabel;
    public float mShowTime = 2f;
    public bool mRemove;        //有新的动画，本动画移除
    public int mNewPower;

    public void Init(int oldPower, int newPower)
    {
        mNewPower = newPower;
        mPowerLabel.text = newPower.ToString();
        // A negative difference carries its own minus sign, so only rises get a "+": 100 to 150
        // shows "+50", 150 to 100 shows "-50", and no change shows "0".
        mChangeLabel.text = (newPower > oldPower ? "+" : string.Empty) + (newPower - oldPower);
    }

    void Update()
    {
        mShowTime -= Time.deltaTime;
        if (mRemove || mShowTime <= 0f)
        {
            Destroy(gameObject);
        }
    }
}
