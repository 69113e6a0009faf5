using System;

public abstract class AssetReceipt : IDisposable
{
    protected IAssetHandler _handler;
    protected string _assetPath = string.Empty;
    protected int _assetHash;

    public AssetReceipt(IAssetHandler handler, string assetPath, int assetHash)
    {
        _handler = handler;

        if (assetPath != null)
        {
            _assetPath = assetPath;
            _assetHash = assetHash;
        }

        if (_handler != null)
        {
            _handler.OnAssetLoad(assetHash);
        }
    }

    /// <summary>
    /// Marks a Loaded Asset as "No Longer Needed", so we no longer need to keep it in memory
    /// </summary>
    public void Dispose()
    {
        Dispose(true);
    }

    public void LateDispose()
    {
        LateDispose(true);
    }
    /// <summary>
    /// Handles the Garbage Collection of Assets
    /// </summary>
    /// <param name="disposing">Whether or not the object is being Disposed or Collected</param>
    protected virtual void Dispose(bool disposing)
    {
        if (disposing)
        {
            if (_handler != null && _assetPath != null && _assetPath != string.Empty)
            {
                _handler.OnAssetDispose(_assetHash);
            }
        }
    }

    protected virtual void LateDispose(bool disposing)
    {
        if (disposing)
        {
            if (_handler != null && _assetPath != null && _assetPath != string.Empty)
            {
                _handler.OnAssetLateDispose(_assetHash);
            }
        }
    }
}
