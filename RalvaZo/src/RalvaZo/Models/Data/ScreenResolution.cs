/*
 * Describes a screen size with an optional name. DisplayName puts the name first, so 1920, 1080
 * and "HD" give "HD 1920x1080".
 */
namespace RalvaZo.Models.Data
{
	public class ScreenResolution
	{
		public int Width { get; }
		public int Height { get; }
		public string Name { get; }

		//used by binding
		public string DisplayName
			=> (string.IsNullOrEmpty(Name) ? string.Empty : Name + ' ')
				+ string.Format("{0}x{1}", Width, Height);

		public ScreenResolution(int w, int h, string n)
		{
			Width = w;
			Height = h;
			Name = n;
		}
	}
}
