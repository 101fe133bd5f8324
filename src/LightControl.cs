using UnityEngine;

public class LightControl : MonoBehaviour
{
    public Light lBL;//左后灯、
    public Light lBR;//右后灯
    public Light lFRS;//右侧前灯
    public Light lFLS;//左侧前灯
    public Light lFL;//左前灯
    public Light lFR;//右前灯
    public Color lightBigColor;//远光灯颜色
    public bool lightStateBig;//大灯状态
    public bool lightStateSmall;//小灯开关
    public bool lightStateBack;//尾灯开关
    public bool lightStateFront;//前灯开关
    /// <summary>
    /// The far beam reaches 200 but spreads only 35 degrees. The near beam reaches 80 and spreads
    /// 80 degrees.
    /// </summary>
    private float lightBigRange = 200f;//远光灯范围
    private float lightBigIntensity = 2f;//远光灯强度
    private float lightBigAngle = 35f;//远光灯角度
    private float lightSmallRange = 80f;//近光灯范围
    private float lightSmallIntensity = 1.8f;//近光灯强度
    private float lightSmallAngle = 80f;//近光灯角度
    private bool lightFarState;//远光是否打开
    private bool lightNearState;//近光是否打开
    /// <summary>
    /// Static, so every LightControl instance shares this one message.
    /// </summary>
    public static string clientLightMessage;//来自服务器的灯光信息
    public int ConType = 1;//控制类型 客户端还是服务器
}
