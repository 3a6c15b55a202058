/*
 * Store billing contract. Initialize and Purchase report a string to their callbacks,
 * RestoreAllTransactions reports a string array, and the store can be opened or searched.
 */
using System;

namespace PriveLio.Store
{
    public interface IBillingMethod : IDisposable
    {
        void Initialize(Action<string> callback);
        void Dispose();

        void Purchase(string productIdentifier, bool consumable, Action<string> callback);
        void RestoreAllTransactions(Action<string[]> callback);

        void OpenStore();

        void SearchStore(string keyword);
    }
}
