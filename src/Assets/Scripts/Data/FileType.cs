/// <summary>
/// Resource kind for Common.ResourceLoad; prefab is its only member and default.
/// </summary>
public enum FileType
{
	prefab,
}
