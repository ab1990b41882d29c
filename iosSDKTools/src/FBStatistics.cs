/*
 * Shows the stats text in one label; Close destroys the object rather than hiding it.
 */
using UnityEngine;

/// <summary>
/// 副本统计
/// </summary>
public class FBStatistics : MonoBehaviour
{
    public UILabel mDataLabel;

    public void SetDate(object data)
    {
        mDataLabel.text = (string)data;
    }

    public void Close()
    {
        Destroy(gameObject);
    }
}
