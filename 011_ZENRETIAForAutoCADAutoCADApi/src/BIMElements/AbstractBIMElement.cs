/*
 * Base class for drawing elements tied to a BIM key. Subclasses supply the quantity and prices.
 * The base stores the key, fetches matching information from the web service and raises change
 * notifications for bound views.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;

namespace ZENRETIA.ForAutoCAD.AutoCADApi.BIMElements;

public abstract class AbstractBIMElement : INotifyPropertyChanged
{
	protected readonly WebApi.ZENRETIAService _zenretiaService;

	public string BIMKey { get; protected set; }
	/// <summary>
	/// Is false for both a null key and an empty key.
	/// </summary>
	public bool HasBimKey => !string.IsNullOrEmpty(BIMKey);
	public string DinspecType { get; protected set; }
	public WebApi.BIMInformation Information { get; protected set; }
	public string Name { get; protected set; }

	public abstract WebApi.Quantity Quantity { get; }

	public abstract WebApi.Pricing ElementPrice { get; }
	public abstract WebApi.Pricing UnitPrice { get; }

	public AbstractBIMElement(WebApi.ZENRETIAService zenretiaService)
	{
		_zenretiaService = zenretiaService;
	}

	/// <summary>
	/// The BIMKey and HasBimKey notifications fire before the await, so until the fetch finishes,
	/// views see the new key alongside Information for the previous key.
	/// </summary>
	public virtual async Task UpdateBimKeyAsync(string value, bool updateDinspecFeatures = false)
	{
		BIMKey = value;
		NotifyPropertyChanged(nameof(BIMKey));
		NotifyPropertyChanged(nameof(HasBimKey));
		Information = await UpdateInformationAsync();
	}

	/// <summary>
	/// Sets Information and raises its notification itself, so the assignment in UpdateBimKeyAsync
	/// stores the same object again.
	/// </summary>
	private async Task<WebApi.BIMInformation> UpdateInformationAsync()
	{
		Information = await WebApi.BIMInformation.CreateAsync(_zenretiaService, BIMKey);
		NotifyPropertyChanged(nameof(Information));
		return Information;
	}

	public override string ToString()
	{
		return Name;
	}

	#region INotifyPropertyChanged
	public event PropertyChangedEventHandler PropertyChanged;

	protected void NotifyPropertyChanged([CallerMemberName] string propertyName = "")
	{
		PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
	}
	#endregion
}
