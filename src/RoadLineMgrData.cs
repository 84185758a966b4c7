/*
 * Data class deriving from DataInst, holding one public float, MaxZuiDaSpeed.
 */
using DG.Tweening;

public class RoadLineMgrData : DataInst<RoadLineMgrData>
{
    public float MaxZuiDaSpeed;
}
