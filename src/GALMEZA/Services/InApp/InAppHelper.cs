/*
 * Turns an in-app product into an integer amount. It joins every digit in the product id into one
 * number, so "pack2_100" gives 2100. If the product has a title, digits from the bracket-stripped
 * title replace that number.
 */
using System.Linq;
using UnityEngine;

namespace GALMEZA.Services.InApp
{
	public static class InAppHelper
	{
		public static int GetValue(UM_InAppProduct product)
		{
			// int.Parse throws when the id contains no digits.
			int value = int.Parse(new string(product.id.Where(char.IsDigit).ToArray()));

			if (string.IsNullOrEmpty(product.Title) == false)
			{
				string title = Utils.RemoveBracketsInText(product.Title);
				// TryParse sets value to 0 when the title has no digits, so a non-empty title with
				// no digits yields 0 rather than the id's number.
				int.TryParse(new string(title.Where(char.IsDigit).ToArray()), out value);
			}

			return value;
		}
	}
}
