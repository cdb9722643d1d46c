/*
 * Keeps the most recently constructed MainViewModel in a static slot, so Instance works only after
 * a view has created one. Each construction replaces the slot and builds a fresh
 * SquadBuilderViewModel.
 */
using Dratavo.Media.Common.ViewModels;
using System;

namespace Dratavo.Media.Alvenix.ViewModels
{
    public class MainViewModel : BaseViewModel
    {
        static MainViewModel _instance;

        public static MainViewModel Instance
        {
            get
            {
                if (_instance == null)
                {
                    // Reading Instance before any constructor has run throws here rather than
                    // returning null.
                    throw new Exception("A view should instantiate the ViewModel first.");
                }
                return _instance;
            }
        }

        bool _isPresented;
        public bool IsPresented
        {
            get
            {
                return _isPresented;
            }
            set
            {
                SetProperty(ref _isPresented, value);
            }
        }

        public SquadBuilderViewModel SquadBuilderViewModel { get; set; }

        public MainViewModel()
        {
            _instance = this;
            SquadBuilderViewModel = new SquadBuilderViewModel();
        }
    }
}
