/*
 * Callbacks keyed by integer asset hash, plus a coroutine-style load finish.
 */
using System.Collections;

public interface IAssetHandler
{
    void OnAssetLoad(int hash);
    void OnAssetDispose(int hash);
    void OnAssetLateDispose(int hash);

    IEnumerator FinishLoad(int hash);
}
