/*
 * String constants for the GameObject tags that collision code checks and that spawned bombs are
 * given.
 */
using UnityEngine;

public class GameTag
{
    public const string PlayerTag = "Player";
    public const string BulletTag = "Bullet";
    public const string EnumyTag = "Enumy";
    public const string ItemTag = "Item";
    public const string SmallBomb = "SmallBomb";
    public const string BigBomb = "BigBomb";

    public const string Obstacle = "Obstacle";
}
