/*
 * Loads membership programs from the service proxy each time the page appears and shows them
 * through a bound model whose waiting flag drives the spinner. The call result takes one of three
 * paths: keep the current list for a cached response after an earlier full load, show errors, or
 * rebuild the list. An empty result shows "No Memberships".
 */
using System;
using MibeTec.Model;
using ELMEREN.MibeTec.Models;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using MibeTec.FastCell;

namespace MibeTec
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Memberships : ContentPage
    {
        /// <summary>
        /// The page's BindingContext, so its IsWaiting flag and MemberPrograms collection feed the
        /// spinner and list.
        /// </summary>
        MemberProgramsModel myModel;
        /// <summary>
        /// Set only after a full rebuild, so cached responses are skipped only once a list exists.
        /// </summary>
        bool isInitialized = false;

        public Memberships()
        {
            //INITIALIZATION STUFF
            this.myModel = new MemberProgramsModel();

            InitializeComponent();

            NavigationPage.SetHasNavigationBar(this, false);
            this.BindingContext = myModel;
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();

            //Show the waiting spinner
            this.myModel.IsWaiting = true;

            //Call the api
            MemberProgramsResponse response = await Global.Instance.ServiceProxy.GetMemberPrograms();

            // On the first appearance isInitialized is false, so even a cached response rebuilds
            // the list.
            if (response.FromCache && isInitialized == true)
            {
                this.myModel.IsWaiting = false;
                return;
            }

            //check for an error
            if (response.Error != ELMEREN.MibeTec.Models.Error.None)
            {
                //display the error
                await this.DisplayErrors(response.Error);
                // isInitialized keeps its value here, so after a failed first load a later cached
                // response still rebuilds.
                this.myModel.IsWaiting = false;
                return;
            }

            //No error, let's populate our cells
            //hide the error
            this.stkError.IsVisible = false;
            // Clearing first stops repeat appearances from adding duplicate entries.
            this.myModel.MemberPrograms.Clear();

            foreach (MemberProgramsSummary program in response.MemberPrograms)
            {
                this.myModel.MemberPrograms.Add(new MibeTec.Model.MemberProgramsSummaryModel { Id = program.Id, Name = program.Name, MemberCode = program.MemberCode, MemberNumber = program.MemberNumber });
            }

            //Check to see if that returned nothing, and display error if so
            if (this.myModel.MemberPrograms.Count == 0)
            {
                this.stkError.IsVisible = true;
                this.lblError.Text = "No Memberships";
            }

            this.myModel.IsWaiting = false;
            isInitialized = true;
        }
    }
}
