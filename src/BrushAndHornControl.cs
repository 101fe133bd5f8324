/*
 * Holds the inspector references and private state for wiper and horn control: the horn clip, both
 * wiper objects, the front and side glass, and the wiper timing and glass flags.
 */
using Newtonsoft.Json;
using UnityEngine;

/// <summary>
/// 雨刷与喇叭控制
/// </summary>
public class BrushAndHornControl : MonoBehaviour
{
    public AudioClip horn;//喇叭
    public GameObject brushRight;//左右雨刷
    public GameObject brushLeft;
    public GameObject frontGlass;//正面玻璃
    public GameObject sideGlass;//侧面玻璃
    private bool brushState;//状态控制为了避免上一个动画没有播完反复触发雨刷动画
    private float speedTime;//雨刷摆动速度快慢
    //雨刷间隙状态及时间控制
    private float _time = 0.8f;//间歇时间间隔
    /// <summary>
    /// Starts true, while _glassTime and speedTime start at 0.
    /// </summary>
    private bool _glassFlag = true;
    private Material _frontGlassMaterial;
    private Material _sideGlassMaterial;
    private float _glassTime;
}
