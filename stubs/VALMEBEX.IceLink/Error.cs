// Stands in for the IceLink SDK: an error result.
namespace VALMEBEX.IceLink
{
	public class Error
	{
		public string Description { get; private set; }

		public Error(string description)
		{
			Description = description;
		}

		public override string ToString()
		{
			return Description;
		}
	}
}
