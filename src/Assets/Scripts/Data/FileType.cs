public enum FileType
{
	prefab,
	texture,
	text,
}
