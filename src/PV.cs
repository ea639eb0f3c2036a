using UnityEngine;

/// <summary>
/// Shared preset values: vectors, and waits that coroutines may yield again and again.
/// </summary>
public class PV
{
    public static readonly Vector3 V_0_0_0 = new Vector3(0, 0, 0);
    public static readonly Vector3 V_1_1_1 = new Vector3(1, 1, 1);
    public static readonly Vector3 V_1P3_1P3_1P3 = new Vector3(1.3f, 1.3f, 1.3f);
    public static readonly Vector3 V_1_P5_1 = new Vector3(1, 0.5f, 1);
    public static readonly Vector3 FORWARD = Vector3.forward;

    public static readonly WaitForSeconds W_P2 = new WaitForSeconds(0.2f);
    public static readonly WaitForSeconds W_P5 = new WaitForSeconds(0.5f);
    public static readonly WaitForSeconds W_1 = new WaitForSeconds(1f);
}
