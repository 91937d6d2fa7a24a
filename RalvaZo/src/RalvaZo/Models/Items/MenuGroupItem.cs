namespace RalvaZo.Models.Items
{
	/// <summary>
	/// A menu group (classification) of the menu tree; Id 0 is "Alle", Id 1 the favourites.
	/// </summary>
	public class MenuGroupItem : NotifyItem
	{
		private int count;
		private bool isEditing;
		private bool canAdd;
		private bool canRm;

		public int Id { get; }
		public string Name { get; }
		/// <summary>
		/// Number of tables in the group.
		/// </summary>
		public int Count { get => count; set => SetProperty(ref count, value); }
		public bool IsEditing { get => isEditing; set => SetProperty(ref isEditing, value); }
		public bool CanAdd { get => canAdd; set => SetProperty(ref canAdd, value); }
		public bool CanRm { get => canRm; set => SetProperty(ref canRm, value); }

		public MenuGroupItem(int id, string name)
		{
			Id = id;
			Name = name;
		}

		public override string ToString() => Name;
	}
}
