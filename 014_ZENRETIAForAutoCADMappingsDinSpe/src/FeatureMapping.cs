/*
 * Describes how one member of a mapped object becomes a feature value. It holds the member name,
 * the expected unit, and whether the value is numeric or is picked from a list of wildcard domain
 * values. Only changes to Type raise a change notification.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Collections.ObjectModel;

namespace ZENRETIA.ForAutoCAD.Mappings.DinSpec
{
	public enum FeatureType
	{
		Numeric,
		Domain
	}

	public class FeatureMapping : MappingBase, INotifyPropertyChanged
	{
		public string ExpectedUnit { get; set; }
		public string MappedMemberName { get; set; }
		public ObservableCollection<DomainValue> DomainValues { get; set; } = new ObservableCollection<DomainValue>();
		/// <summary>
		/// Backing field for Type, so that assignments can raise PropertyChanged.
		/// </summary>
		private FeatureType _type;
		public FeatureType Type
		{
			get { return _type; }
			set
			{
				_type = value;
				NotifyPropertyChanged();
			}
		}

        public override string ToString()
        {
			// The hash code tells apart entries that share a member name.
			return $"{MappedMemberName}({GetHashCode()})";
        }

		#region INotifyPropertyChanged
		public event PropertyChangedEventHandler PropertyChanged;
		protected void NotifyPropertyChanged([CallerMemberName] string propertyName = "")
		{
			// The caller's member name is used as the property name, so Type's setter reports
			// "Type".
			PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
		}
		#endregion
	}
}
