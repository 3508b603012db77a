/*
 * Typed access to the browser's sessionStorage through JS interop: each value is stored as a JSON
 * string under the given key and deserialized back to the requested type when read.
 */
using Engage.Core.Helpers;
using Microsoft.JSInterop;

namespace Engage.Blazor.Utilities
{
    public static class BrowserSessionStorageHelper
    {
        /// <summary>
        /// The raw string returned by sessionStorage.getItem goes straight to JsonHelper, so a
        /// missing key depends on how it handles that input.
        /// </summary>
        public static async Task<TItem> GetItem<TItem>(IJSRuntime jSRuntime, string key)
        {
            return JsonHelper.DeserializeFromJson<TItem>(await jSRuntime.InvokeAsync<string>("sessionStorage.getItem", key));
        }

        public static async Task SetItem<TItem>(IJSRuntime jSRuntime, string key, TItem value)
        {
            await jSRuntime.InvokeVoidAsync("sessionStorage.setItem", key, JsonHelper.SerializeToJson(value));
        }

        public static async Task RemoveItem(IJSRuntime jSRuntime, string key)
        {
            await jSRuntime.InvokeVoidAsync("sessionStorage.removeItem", key);
        }
    }
}
