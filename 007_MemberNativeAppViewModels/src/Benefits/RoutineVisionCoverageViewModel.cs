/*
 * Loads routine vision coverage for one member at a time and exposes it for binding. The
 * constructor copies the members and selects the first one. Setting SelectedMember to a different
 * member whose Privacy flag is set POSTs that member's MemeCk to the vision URL. A good response
 * fills VisionTypes; a failed request, a thrown exception or NotFound in the body sets
 * DataIsUnavailable instead, and IsBusy is raised around the call.
 */
using SELREBEX.Foundation.Member.DataContracts.Benefits;
using Member.NativeApp.RestClient;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;

namespace Member.NativeApp.ViewModels.Benefits
{
    public class RoutineVisionCoverageViewModel : BaseViewModel
    {
        #region Constructors

        public RoutineVisionCoverageViewModel(IEnumerable<MemberViewModel> members, IRestClient client, string visionUrl)
        {
            Members = members.ToList();
            this.client = client;
            this.visionUrl = visionUrl;
            // Set through the property after client and visionUrl, so the first member's coverage
            // is requested at once when its Privacy flag is true.
            SelectedMember = Members.FirstOrDefault();
        }

        #endregion Constructors

        #region Private Variable

        IRestClient client;
        string visionUrl;
        MemberViewModel currentMember;

        #endregion Private Variable

        #region ViewModel Properies

        List<MemberViewModel> _members;
        public List<MemberViewModel> Members
        {
            get { return _members; }
            set
            {
                if (Equals(_members, value)) return;

                _members = value;

                OnPropertyChanged();
            }
        }

        public MemberViewModel SelectedMember
        {
            get
            {
                return currentMember;
            }

            set
            {
                // Reselecting the same member returns here, raising no notification and repeating
                // no request.
                if (Equals(currentMember, value)) return;
                currentMember = value;
                OnPropertyChanged();

                // Members without Privacy get no request, and VisionTypes keeps the previous
                // member's data.
                if (currentMember.Privacy)
                {
                    GetMemberRouteVision();
                }

            }
        }

        IEnumerable<VisionAccumulatorModel> _visionTypes;
        public IEnumerable<VisionAccumulatorModel> VisionTypes
        {
            get { return _visionTypes; }
            set
            {
                if (Equals(_visionTypes, value)) return;

                _visionTypes = value;

                OnPropertyChanged();
            }
        }

        #endregion ViewModel Properies

        #region Visit Details API Call

        /// <summary>
        /// Started from the setter without being awaited; every exception is caught here and
        /// becomes DataIsUnavailable.
        /// </summary>
        async void GetMemberRouteVision()
        {
            try
            {
                IsBusy = true;

                var requestModel = new RoutineVisionCoverageRequestModel
                {
                    MemeCk = SelectedMember.Model.MemeCk
                };

                HttpResponseMessage response = await client
                      .PostAsync(visionUrl, requestModel);

                if (response.IsSuccessStatusCode)
                {
                    var message = await response.Content.ReadAsStringAsync();
                    var responseModel = JsonConvert.DeserializeObject<RoutineVisionCoverageResponseModel>(message);

                    // A success status can still carry NotFound in the body, and throwing routes
                    // it to the catch block below.
                    if (responseModel.StatusCode == HttpStatusCode.NotFound)
                    {
                        throw new Exception("Routine Vision Coverage is not found");
                    }
                    else
                    {
                        DataIsUnavailable = false;
                        VisionTypes = responseModel.VisionCoverage.VisionAccumulators;
                    }

                }
                else
                {
                    DataIsUnavailable = true;
                }
            }
            catch (Exception)
            {
                DataIsUnavailable = true;
            }
            finally
            {
                // Runs on every path, so the busy state clears after success, failure or an
                // exception.
                IsBusy = false;
            }
        }
        #endregion Visit Details API Call
    }
}
