/*
 * Shows the users returned by the user service in a sortable grid and handles the edit, remove and
 * reinvite actions on each row. Rows live in an observable collection that is filled once during
 * initialization. Remove changes that collection directly. Add and edit are handed to a parent
 * through two-way bound parameters, and the parent later calls AddUser or UpdateUserGrid to push
 * the result back. One sort field per column mirrors the grid's sort descriptors, and the
 * state-init and state-changed handlers keep those fields in step through a name-to-setter lookup.
 */
using Blazored.Toast.Services;
using VELREVEL.WealthAdvisor.Client.Services;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using BIUsers.Authorization.Core;
using BIUsers.Authorization.Blazor;
using BIPermissions.Models;
using VELREVEL.WealthAdvisor.Shared.UserManagement;
using System.Collections.Generic;
using Telerik.DataSource;
using Telerik.Blazor.Components;
using VELREVEL.WealthAdvisor.Client.Components;
using VELREVEL.WealthAdvisor.Client.Models;
using System.Linq;
using VELREVEL.WealthAdvisor.Client.Shared;
using System.Collections.ObjectModel;
using System;

namespace VELREVEL.WealthAdvisor.Client.Pages.Users
{
    public partial class UserGrid
    {
        [Inject]
        private IToastService ToastService { get; set; }

        [Inject]
        private IUserService UserService { get; set; }

        [Parameter]
        public ConfirmDialog Confirm { get; set; }

        [Parameter]
        public EventCallback<ConfirmDialog> ConfirmChanged { get; set; }

        [Parameter]
        public int CurrentEditUserIndex { get; set; }

        [Parameter]
        public EventCallback<int> CurrentEditUserIndexChanged { get; set; }

        [Parameter]
        public GARVOLINGridRow CurrentEditUser { get; set; }

        [Parameter]
        public EventCallback<GARVOLINGridRow> CurrentEditUserChanged { get; set; }

        [Parameter]
        public bool EditDialogVisible { get; set; }

        [Parameter]
        public EventCallback<bool> EditDialogVisibleChanged { get; set; }

        [Parameter]
        public bool AddDialogVisible { get; set; }

        [Parameter]
        public EventCallback<bool> AddDialogVisibleChanged { get; set; }

        [Parameter]
        public bool IsGridLoading { get; set; }

        [Parameter]
        public EventCallback<bool> IsGridLoadingChanged { get; set; }

        /// <summary>
        /// Assigned in OnInitializedAsync; AddUser, UpdateUserGrid and every row handler read it.
        /// </summary>
        private ObservableCollection<GARVOLINGridRow> _userData;

        /// <summary>
        /// One nullable direction per sortable column; null means the column is currently unsorted.
        /// </summary>
        private ListSortDirection? _firstNameSortState;
        private ListSortDirection? _lastNameSortState;
        private ListSortDirection? _emailSortState;
        private ListSortDirection? _phoneSortState;
        private ListSortDirection? _roleSortState;
        private ListSortDirection? _termsAcceptedSortState;

        /// <summary>
        /// Maps a row property name to an action that stores a sort direction in the matching field
        /// above, so the state handler can update fields by column name.
        /// </summary>
        private Dictionary<string, Action<ListSortDirection?>> _propertySortStateLookup;

        public UserGrid()
        {
            // Keys come from nameof, the same way the init handler names the LastName sort member,
            // so descriptor Member strings and keys line up.
            _propertySortStateLookup = new()
            {
                { nameof(GARVOLINGridRow.FirstName), sort => _firstNameSortState = sort },
                { nameof(GARVOLINGridRow.LastName), sort => _lastNameSortState = sort },
                { nameof(GARVOLINGridRow.Email), sort => _emailSortState = sort },
                { nameof(GARVOLINGridRow.Phone), sort => _phoneSortState = sort },
                { nameof(GARVOLINGridRow.Role), sort => _roleSortState = sort },
                { nameof(GARVOLINGridRow.TermsAccepted), sort => _termsAcceptedSortState = sort },
            };
        }

        public void UpdateUserGrid(GARVOLINGridRow user)
        {
            // IndexOf finds the row using the row type's equality; when it returns -1 the
            // collection stays unchanged, yet the component still re-renders.
            int index = _userData.IndexOf(user);
            if (index != -1)
            {
                // Assigning through the indexer makes the observable collection raise a replace
                // notification.
                _userData[index] = user;
            }

            StateHasChanged();
        }

        public void AddUser(GARVOLINGridRow user)
        {
            _userData.Add(user);
            StateHasChanged();
        }

        protected override async Task OnInitializedAsync()
        {
            var result = await UserService.GetUsersAsync();

            // Each DTO is wrapped in a grid row, and the loading flag is cleared through the
            // callback only after the collection exists.
            _userData = new(result.Select(x => new GARVOLINGridRow(x)));
            await IsGridLoadingChanged.InvokeAsync(false);
        }

        private async Task EditHandler(GARVOLINGridRow item)
        {
            // The index is taken from the original row so the parent can find the row to update
            // later, and the dialog is opened last, once the index and the copy have already been
            // passed up.
            await CurrentEditUserIndexChanged.InvokeAsync(_userData.IndexOf(item));
            // create copy to prevent binding issues
            await CurrentEditUserChanged.InvokeAsync(new GARVOLINGridRow(item));
            await EditDialogVisibleChanged.InvokeAsync(true);
        }

        private async Task RemoveHandler(GARVOLINGridRow item)
        {
            var confirmed = await Confirm.Show("Remove user?");
            if (!confirmed) return;

            // The flag plus an explicit render switch the button text to "Removing" before the
            // service call is awaited.
            item.ProcessingRemove = true;
            StateHasChanged();

            var isSuccessful = await UserService.RemoveUserAsync(item.UserId);
            if (isSuccessful)
            {
                // The row leaves the grid only after the service reports success.
                _userData.Remove(item);
                ToastService.ShowSuccess($"User {item.FirstName} {item.LastName} successfully removed.");
            }
            else
            {
                // On failure the flag is cleared so the button reads "Remove" again and the row
                // can be retried.
                item.ProcessingRemove = false;
                ToastService.ShowError($"Error removing {item.FirstName} {item.LastName}.");
            }
        }

        private async Task InviteHandler(GARVOLINGridRow item)
        {
            // The button shows "Reinviting" while the call runs; the flag is cleared at the end
            // whatever the outcome.
            item.ProcessingInvite = true;
            StateHasChanged();

            var isSuccessful = await UserService.InviteUserAsync(
                item.UserId,
                new UserManagementUserDTO
                {
                    Email = item.Email,
                    UserId = item.UserId,
                    FirstName = item.FirstName
                });

            if (isSuccessful)
            {
                ToastService.ShowSuccess($"User {item.Email} has been Reinvited.");
            }
            else
            {
                ToastService.ShowError($"Error reinviting {item.Email}.");
            }

            item.ProcessingInvite = false;
        }

        private async Task OpenAddUserDialog()
        {
            await AddDialogVisibleChanged.InvokeAsync(true);
        }

        private void OnStateChangedHandler(GridStateEventArgs<GARVOLINGridRow> args)
        {

            // Only sort changes are handled; other grid state changes are ignored.
            if (args.PropertyName == nameof(GridState<GARVOLINGridRow>.SortDescriptors))
            {
                // set all existing sort indicators of the sorted columns to null (remove sort)
                foreach (var setSortStateAction in _propertySortStateLookup.Values)
                {
                    // Clearing all six first drops indicators from columns that left the sort; for
                    // example, moving the sort from LastName to Email leaves _lastNameSortState
                    // null and sets _emailSortState.
                    setSortStateAction(null);
                }

                // apply the sorting of the sorted columns
                foreach (SortDescriptor sort in args.GridState.SortDescriptors)
                {
                    // Each descriptor's Member must be one of the six lookup keys, otherwise the
                    // indexer throws KeyNotFoundException. With a multi-column sort, each listed
                    // column gets its own direction.
                    _propertySortStateLookup[sort.Member](sort.SortDirection);
                }
            }
        }

        /// <summary>
        /// These button labels come from the row's processing flags, which the handlers set while
        /// calls are pending.
        /// </summary>
        private string GetRemoveButtonText(GARVOLINGridRow item) => item.ProcessingRemove ? "Removing" : "Remove";
        private string GetInviteButtonText(GARVOLINGridRow item) => item.ProcessingInvite ? "Reinviting" : "Reinvite";
        private string GetEditButtonText(GARVOLINGridRow item) => item.ProcessingEdit ? "Updating" : "Edit";

        private Func<GridStateEventArgs<GARVOLINGridRow>, Task> OnGridStateInitHandler => args =>
        {
            // The grid starts sorted by last name ascending.
            var state = new GridState<GARVOLINGridRow>
            {
                SortDescriptors = new List<SortDescriptor>
                {
                    new SortDescriptor
                    {
                        Member = nameof(GARVOLINGridRow.LastName),
                        SortDirection = ListSortDirection.Ascending
                    }
                }
            };
            args.GridState = state;

            // This is set directly so the last-name indicator matches the initial sort.
            _lastNameSortState = ListSortDirection.Ascending;

            return Task.CompletedTask;
        };
    }
}
