/// <summary>
/// Three floats saved in place of a Vector3 (position, scale or rotation of the role).
/// </summary>
[System.Serializable]
public struct POINT3
{
    public float x;
    public float y;
    public float z;

    public POINT3(float x, float y, float z)
    {
        this.x = x;
        this.y = y;
        this.z = z;
    }
}
