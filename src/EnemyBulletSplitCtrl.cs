/*
 * Fans the listed bullets out around the given angle: the offset starts at -10 and grows by 10 for
 * each bullet.
 */
using UnityEngine;

public class EnemyBulletSplitCtrl : EnemyBulletCtrl
{
    //产生初始角度
    private float startAngle = -10f;
    //发射的方向间-隔，可用于做三发炮弹或者散弹
    private float intervalAngle = 10f;

    public override void build(GameObject owner, float angle, float speed, int damage, int accuracy, int critical)
    {
        foreach (EnemyBullet sb in bullets)
        {
            sb.Initialze(owner, angle + startAngle, speed, damage, accuracy, false, critical);
            // Three bullets at angle 0 fly at -10, 0 and 10 degrees. The offset is kept on the
            // instance, so a second call continues from 20.
            startAngle += intervalAngle;
        }
    }
}
