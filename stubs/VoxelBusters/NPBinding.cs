// Stand-in for the VoxelBusters native plug-in's entry points (not the plug-in's code): the services and the settings.
using System;
using System.Collections.Generic;
using System.IO;

namespace VoxelBusters.NativePlugins
{
	public static class NPBinding
	{
		public static GameServices GameServices { get; } = new GameServices();
		public static Billing Billing { get; } = new Billing();
		public static UI UI { get; } = new UI();
	}

	public static class NPSettings
	{
		public static BillingSettings Billing { get; } = new BillingSettings();
	}

	public class BillingSettings
	{
		BillingProduct[] products;

		/// <summary>Read once from BillingProducts.txt beside the game: `identifier | name | price` a line.</summary>
		public BillingProduct[] Products
		{
			get
			{
				if (products == null)
				{
					List<BillingProduct> list = new List<BillingProduct>();
					foreach (string line in File.ReadAllLines(Path.Combine(AppContext.BaseDirectory, "BillingProducts.txt")))
					{
						string[] parts = line.Split('|');
						if (parts.Length == 3 && !line.StartsWith("#"))
							list.Add(new BillingProduct { ProductIdentifier = parts[0].Trim(), Name = parts[1].Trim(), LocalizedPrice = parts[2].Trim() });
					}
					products = list.ToArray();
				}
				return products;
			}
		}
	}
}

namespace VoxelBusters.NativePlugins.Internal
{
	internal static class Placeholder { }
}

namespace VoxelBusters.Utility
{
	internal static class Placeholder { }
}
