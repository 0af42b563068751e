namespace MibeTec.Model
{
    /// <summary>
    /// Account setup state; NoMibeTec mirrors HasMibeTec for bindings that need the inverse.
    /// </summary>
    public class AccountSetupModel:ModelBase
    {
        private bool _HasMibeTec;
        public bool HasMibeTec
        {
            get { return _HasMibeTec; }
            set
            {
                if (_HasMibeTec != value)
                {
                    _HasMibeTec = value;
                    OnPropertyChanged("HasMibeTec");
                    // NoMibeTec is derived, so it must be raised together with HasMibeTec.
                    OnPropertyChanged("NoMibeTec");
                }
            }
        }
        public bool NoMibeTec
        {
            get { return !HasMibeTec; }
            set { }
        }

        private string _SetupBenefit;
        public string SetupBenefit
        {
            get { return _SetupBenefit; }
            set
            {
                if (_SetupBenefit != value)
                {
                    _SetupBenefit = value;
                    OnPropertyChanged("SetupBenefit");
                }
            }
        }
    }
}
