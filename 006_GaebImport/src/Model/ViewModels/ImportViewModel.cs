/*
 * Top-level view model for the import tree. It takes a parsed GAEB document and a list of phase
 * names and exposes the document's award BoQ as the root CategoryViewModel, which recursively
 * builds the rest of the tree.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using GaebToolBox330;

namespace GaebImport.Model.ViewModels
{
    public class ImportViewModel : INotifyPropertyChanged
    {
        private GX_GAEB GAEB { get; set; }
        /// <summary>
        /// Get-only: the collection is fixed at construction and holds the single root.
        /// </summary>
        public ObservableCollection<CategoryViewModel> Categories { get; }
        public ImportViewModel(GX_GAEB gaeb,IEnumerable<string> Phases)
        {
            GAEB = gaeb;
            // Only GAEB.Award.BoQ is wrapped, so Categories always holds exactly one root; a null
            // Award throws a NullReferenceException here.
            var lb = new List<GX_BoQ>() {GAEB.Award.BoQ};
            Categories = new ObservableCollection<CategoryViewModel>(lb.Select(boq => new CategoryViewModel(boq, GAEB,Phases)));
        }

        public event PropertyChangedEventHandler PropertyChanged;
        [NotifyPropertyChangedInvocator]
        private void NotifyPropertyChanged([CallerMemberName] string propertyName = "")
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
