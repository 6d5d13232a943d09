/// <summary>
/// Row tying a byte ID to five scene ID strings.
/// </summary>
public class SceneDebutData
{
	public byte ID;
	public string sceneID01;
	public string sceneID02;
	public string sceneID03;
	public string sceneID04;
	public string sceneID05;
}
