/*
 * View model that wraps one Formation, set through the constructor and read-only to outside code.
 */
using Dratavo.Media.Common.ViewModels;
using Dratavo.Media.Alvenix.Models;

namespace Dratavo.Media.Alvenix.ViewModels
{
    public class FormationViewModel : BaseViewModel
    {
        public FormationViewModel(Formation formation)
        {
            Formation = formation;
        }

        public Formation Formation { get; private set; }
    }
}
