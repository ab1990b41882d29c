/*
 * Integer message codes grouped by high byte: 0x0xx for entering the game, 0x1xx for combat
 * actions, 0x2xx for player movement in eight directions, 0x3xx for clothing and weapon changes
 * and 0x4xx for skill effects.
 */
using UnityEngine;

/// <summary>
/// 消息类型字典
/// </summary>
public class GameMsgType
{
    //进入游戏
    public const int ENTERGAME  = 0x00;

    //战斗
    public const int ATTACK = 0x100;
    public const int DIE = 0x101;
    public const int IDLE = 0x102;
    public const int MAGIC = 0x103;
    public const int RUN = 0x104;
    public const int WALK = 0x105;


    //玩家行走
    public const int PLAYER_UP              =   0x200;
    /// <summary>
    /// The direction codes run consecutively from 0x200 to 0x207, one per direction, in the order
    /// listed here.
    /// </summary>
    public const int PLAYER_TOP_RIGHT       =   0x201;
    public const int PLAYER_RIGHT           =   0x202;
    public const int PLAYER_RIGHT_DOWN      =   0x203;
    public const int PLAYER_DOWN            =   0x204;
    public const int PLAYER_LIFT_DOWN       =   0x205;
    public const int PLAYER_LIFT            =   0x206;
    public const int PLAYER_TOP_LIFT        =   0x207;

    //改变衣服、武器
    public const int CHANGE_CLOTHING = 0x300;
    public const int CHANGE_WEAPON = 0x301;

    //播放技能特效
    public const int PLAY_EFFECT = 0x400;
}
