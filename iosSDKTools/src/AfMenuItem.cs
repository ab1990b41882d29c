/// <summary>
/// AfMenu的逻辑部分
/// </summary>
public class AfMenuItem
{
    /// <summary>
    /// 动态提示的次数
    /// </summary>
    public int TipCount;
    /// <summary>
    /// 活动Key值
    /// </summary>
    public int activityKey;
    /// <summary>
    /// 当前AfMenuItem的Map值
    /// </summary>
    public string title;

    /// <summary>
    /// 字目录索引path
    /// </summary>
    public string Name
    {
        get;
        set;
    }
    /// <summary>
    /// 跳转路径，相对AtlasMap
    /// </summary>
    public string Path
    {
        get;
        set;
    }
    /// <summary>
    /// 字目录
    /// </summary>
    public AfMenuItem[] SubMenus
    {
        get;
        set;
    }
    /// <summary>
    /// 样式
    /// </summary>
    public string Style
    {
        get;
        set;
    }
    /// <summary>
    /// 尺寸
    /// </summary>
    public string Size
    {
        get;
        set;
    }

    /// <summary>
    /// 检查并确保是否含有子目录项.
    /// </summary>
    /// <returns>The sub.</returns>
    public bool HasSub()
    {
        // False for both a null array and an empty one, so callers may index SubMenus only after
        // this returns true.
        return SubMenus != null && SubMenus.Length > 0;
    }

    /// <summary>
    /// 检查是否包含一个子菜单.
    /// </summary>
    /// <returns>返回<c>true</c>, if sub was containsed, <c>false</c> otherwise.</returns>
    /// <param name="name">Name.</param>
    public bool ContainSub(string name)
    {
        if (HasSub())
        {
            for (int i = 0; i < SubMenus.Length; i++)
            {
                // String == compares ordinally, so a null name matches a child whose Name is null.
                if (SubMenus[i].Name == name)
                {
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// 根据子目录名字得到子目录的值.
    /// </summary>
    /// <returns>The sub path.</returns>
    /// <param name="name">Name.</param>
    public string GetSubPath(string name)
    {
        if (HasSub())
        {
            for (int i = 0; i < SubMenus.Length; i++)
            {
                // The first child with a matching name wins when names repeat, and a null element
                // in SubMenus throws here.
                if (SubMenus[i].Name == name)
                {
                    return SubMenus[i].Path;
                }
            }
        }
        // Null means either no child matched or the matched child's Path is null; ContainSub tells
        // them apart.
        return null;
    }


}
