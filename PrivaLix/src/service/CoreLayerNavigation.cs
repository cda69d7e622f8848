/*
 * Holds layer pages, one per page type, and shows them as modals over the registered flyout page,
 * or over the main page when none is registered. Only one layer is on screen at a time: Add pushes
 * only when the host's modal stack is empty. After Remove pops the top modal, it hands the entry
 * enumerated last to Add, so the next held layer appears. Open and Close change the dictionary
 * under a lock, while all pushing and popping is queued to the main thread.
 */
using PrivaLix.debug;
using PrivaLix.helper;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace PrivaLix.service {
	
	public class CoreLayerNavigation {
		private readonly object _locker = new object();
		/// <summary>
		/// Keyed by the page's full type name, so opening a second page of a type already held is
		/// ignored.
		/// </summary>
		private readonly Dictionary<string, LayerPage> _layerStack = new();
		private bool _layerBlockMove = false;
		public IReadOnlyDictionary<string, LayerPage> LayerStack => _layerStack;
		
		public CoreLayerNavigation() {
		}
		
		/// <summary>
		/// Closes every held layer when raised; the count check matters because Close_All throws on
		/// an empty stack.
		/// </summary>
		private async void OnInitialized(object sender, EventArgs e) {
			
			if (LayerStack.Count > 0) {
				await Close_All();
			}
		}
		
		public async void Open(LayerPage page) {
			lock (_locker) {
				if (_layerStack.ContainsKey(page.GetType().ToString())) {
					CoreLog.debug("CoreLayerNavigation is in layerstack " + page.GetType(), false);
					return;
				}

				_layerStack.Add(page.GetType().ToString(), page);

				// The push is queued to the main thread and not awaited, so Open returns before
				// the page is shown.
				InvokeThreadSafe(async () => {
					Add(page);
				}).ConfigureAwait(true);
				
				CoreLog.debug("CoreLayerNavigation Open has " + page.GetType(), false);
			}
		}
		
		/// <summary>
		/// Throws when nothing is held; otherwise closes the entry enumerated last.
		/// </summary>
		public Task Close() {
				lock (_locker) {
					if (LayerStack.Count == 0) {
						throw new Exception("No Page in LayerStack");
					}
					var LayerPage = LayerStack.Last();
					return Close(LayerPage.Value);
				}
		}
		
		public Task Close_All() {
			lock (_locker) {
				if (LayerStack.Count == 0) {
					throw new Exception("No Page in LayerStack");
				}
				// ToList copies the entries first, so no enumeration of the dictionary is live
				// while the closes remove entries.
				return Task.WhenAll(LayerStack.ToList().Select(page => Close(page.Value)));
			}
		}

		public Task Close(LayerPage page) {
			CoreLog.debug("CoreLayerNavigation Close " + page.GetType(), false);
			lock (_locker) {
				if (page == null) {
					throw new Exception("Page cannot be null");
				}

				// The returned task completes once Remove has queued its own main-thread work,
				// which can be before the modal is actually popped.
				return InvokeThreadSafe(async () => {
					lock (_locker) {
						if (!_layerStack.ContainsKey(page.GetType().ToString())) {
							CoreLog.debug("CoreLayerNavigation Close is not in layerstack " + page.GetType(), false);
							return;
						}

						Remove(page);
					}
				});
			}
		}
		
		/// <summary>
		/// Errors are reported here, not thrown, because callers cannot await an async void method.
		/// </summary>
		static async void Add(LayerPage Layer_To_Open) {
			try {
				if (CoreViewmodel.CoreNavigation_Instance.FlyoutPage_Navigation != null) {
					CoreLog.debug("CoreLayerNavigation Add " + Layer_To_Open.GetType() + " on FlyoutPage " + CoreViewmodel.CoreNavigation_Instance.FlyoutPage_Navigation.Navigation.ModalStack.Count, false);
					// If a layer is already on screen, this one stays held in the dictionary until
					// Remove brings it up.
					if (CoreViewmodel.CoreNavigation_Instance.FlyoutPage_Navigation.Navigation.ModalStack.Count == 0) {
						CoreLog.debug("CoreLayerNavigation Add real " + Layer_To_Open.GetType() + " on FlyoutPage", false);
						await CoreViewmodel.CoreNavigation_Instance.FlyoutPage_Navigation.Navigation.PushModalAsync(Layer_To_Open);
					}
				} else if (Application.Current.MainPage != null) {
					CoreLog.debug("CoreLayerNavigation Add " + Layer_To_Open.GetType() + " on MainPage " + Application.Current.MainPage.Navigation.ModalStack.Count, false);
					if (Application.Current.MainPage.Navigation.ModalStack.Count == 0) {
						CoreLog.debug("CoreLayerNavigation Add real " + Layer_To_Open.GetType() + " on MainPage", false);
						await Application.Current.MainPage.Navigation.PushModalAsync(Layer_To_Open);
					}
				}
			} catch (Exception e) {
				CoreExceptionHandler.SentryCoreB7Exception(e);
			}
		}

		public void Move_Layer_Stack() {

			CoreLog.debug("CoreLayerNavigation Move_Layer_Stack", false);

			try {
				// Offers every held layer to Add, which pushes only onto an empty modal stack;
				// this is skipped while a Remove's queued work has not finished.
				if (!_layerBlockMove && _layerStack.Count > 0) {
					foreach (var page in _layerStack) {
						Add(page.Value);
					}
				}
			} catch (Exception e) {
				CoreExceptionHandler.SentryCoreB7Exception(e);
			}
		}

		void Remove(LayerPage Layer_To_Close) {

			CoreLog.debug("CoreLayerNavigation Remove " + Layer_To_Close.GetType() + " " + _layerStack.Count, false);
			
			if (CoreViewmodel.CoreNavigation_Instance.FlyoutPage_Navigation != null) {
				_layerBlockMove = true;
				CoreLog.debug("CoreLayerNavigation Remove " + Layer_To_Close.GetType() + " on FlyoutPage", false);
				MainThread.BeginInvokeOnMainThread(async () => {
					try {
						var modalStack = CoreViewmodel.CoreNavigation_Instance.FlyoutPage_Navigation.Navigation.ModalStack;
						if (modalStack.Count > 0 && modalStack.Last().GetType() != Layer_To_Close.GetType()) {
							// A held page that is not on screen only leaves the stack.
							_layerStack.Remove(Layer_To_Close.GetType().ToString());
						} else if (modalStack.Count > 0) {
							// The modal on top is popped, and the entry removed is the type of
							// that popped page.
							Page removedPage =
								await CoreViewmodel.CoreNavigation_Instance.FlyoutPage_Navigation.Navigation
									.PopModalAsync();
							_layerStack.Remove(removedPage.GetType().ToString());

							CoreLog.debug(
								"CoreLayerNavigation Remove " + Layer_To_Close.GetType() + " but has " + removedPage.GetType(),
								false);

							// The pop has emptied the top of the modal stack, so Add can show the
							// next held layer.
							if (_layerStack.Count > 0) {
								Add(_layerStack.Last().Value);
							}
						}
						_layerBlockMove = false;
					} catch (Exception e) {
						CoreExceptionHandler.SentryCoreB7Exception(e);
					}
				});

			} else {
				CoreLog.debug("CoreLayerNavigation Remove " + Layer_To_Close.GetType() + " on MainPage", false);
				_layerBlockMove = true;
				MainThread.BeginInvokeOnMainThread(async () => {
					try {
						// Same steps as the flyout branch, run against the main page's modal
						// stack.
						var modalStack = Application.Current.MainPage.Navigation.ModalStack;
						if (modalStack.Count > 0 && modalStack.Last().GetType() != Layer_To_Close.GetType()) {
							_layerStack.Remove(Layer_To_Close.GetType().ToString());
						} else if (modalStack.Count > 0) {
							Page removedPage = await Application.Current.MainPage.Navigation.PopModalAsync();
							_layerStack.Remove(removedPage.GetType().ToString());

							CoreLog.debug(
								"CoreLayerNavigation Remove " + Layer_To_Close.GetType() + " but has " + removedPage.GetType(),
								false);

							if (_layerStack.Count > 0) {
								Add(_layerStack.Last().Value);
							}
						}
						_layerBlockMove = false;
					} catch (Exception e) {
						CoreExceptionHandler.SentryCoreB7Exception(e);
					}
				});
			}
		}

		/// <summary>
		/// Drops the entry only; nothing on screen is popped.
		/// </summary>
		internal void RemovePopupFromStack(LayerPage page) {
			if (_layerStack.ContainsKey(page.GetType().ToString())) {
				_layerStack.Remove(page.GetType().ToString());
			}
		}
		
		/// <summary>
		/// Runs the action on the main thread and returns a task that completes or faults with it,
		/// so callers on other threads can await UI work.
		/// </summary>
		private static Task InvokeThreadSafe(Func<Task> action) {
			var tcs = new TaskCompletionSource<bool>();

			MainThread.BeginInvokeOnMainThread(async () => {
				try {
					await action.Invoke();
					tcs.SetResult(true);
				} catch (Exception ex) {
					tcs.SetException(ex);
				}
			});

			return tcs.Task;
		}
	}
}
