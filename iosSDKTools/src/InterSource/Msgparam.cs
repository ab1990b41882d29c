/*
 * Carries one UI message between panels: msgType selects the handler, msgDirection tells a
 * full-screen window to open, collapse then open, update or close, and param holds the payload.
 */
namespace InterSource
{
    /// <summary>
    /// 界面消息：类型、方向(全屏窗口的开/关)和参数，经 uiToui / uiTogame 传递
    /// </summary>
    public class Msgparam
    {
        public int msgType;
        public int msgDirection;
        public object param;

        public Msgparam() { }

        public Msgparam(int msgType, int msgDirection, object param)
        {
            this.msgType = msgType;
            this.msgDirection = msgDirection;
            this.param = param;
        }

        /// <summary>
        /// msgDirection keeps its default 0 here, which UIDeal_FULLSHIELD treats as open without
        /// collapsing.
        /// </summary>
        public Msgparam(int msgType, object param)
        {
            this.msgType = msgType;
            this.param = param;
        }
    }
}
