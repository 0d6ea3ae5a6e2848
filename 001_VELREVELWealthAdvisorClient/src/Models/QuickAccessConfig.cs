/*
 * Holds init-only settings for quick-access links: one shared image base URL plus image names and
 * login URLs for the listed services.
 */
namespace VELREVEL.WealthAdvisor.Client.Models
{
	public record QuickAccessConfig
	{
		/// <summary>
		/// ImageBaseUrl is the only non-nullable entry; every other value may be left null.
		/// </summary>
		public String ImageBaseUrl { get; init; }
		public String? FidelityImageName { get; init; }
		public String? FidelityLoginUrl { get; init; }
		public String? DocupaceImageName { get; init; }
		public String? DocupaceLoginUrl { get; init; }
		public String? BlackDiamondImageName { get; init; }
		public String? BlackDiamondLoginUrl { get; init; }
		public String? QuestCeImageName { get; init; }
		public String? QuestCeLoginUrl { get; init; }
		public String? RedOakImageName { get; init; }
		public String? RedOakLoginUrl { get; init; }
		public String? PershingImageName { get; init; }
		public String? PershingLoginUrl { get; init; }
		public String? WoveImageName { get; init; }
		public String? WoveLoginUrl { get; init; }
		public String? ZenvevelImageName { get; init; }
		public String? ZenvevelLoginUrl { get; init; }
		/// <summary>
		/// Unlike the other entries, Schwab has an image name but no login URL property.
		/// </summary>
		public String? SchwabImageName { get; init; }
		public String? FinraImageName { get; init; }
		public String? FinraLoginUrl { get; init; }
	}
}
