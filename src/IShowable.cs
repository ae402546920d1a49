/// <summary>
/// A panel that can be brought on screen and taken off it.
/// </summary>
public interface IShowable
{
}
