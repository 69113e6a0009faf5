/*
 * Brings the account up to date with the legal documents in two posts to the account service, both
 * with the session token. The legalDocuments post lists the pending documents, and
 * acceptLegalDocuments follows only when that list is not empty. The callback runs once, with
 * Failed where either answer is not Ok.
 */
using System;
using System.Collections.Generic;
using Services;

namespace SparkleServices
{
	public enum HandleLegalDocumentsResult { NoNewDocuments, AcceptedNewDocuments, Failed }

	public static class BNETLegalDocumentUtilities
	{
		[Serializable]
		public class LegalDocuments : HTTPUtils.BaseResult
		{
			public List<int> documentIds;
		}

		/// <summary>Asks the account service which legal documents the account still has to accept, and accepts them.</summary>
		public static void HandleLegalDocuments(string endPoint, AuthData authData, Action<HandleLegalDocumentsResult> callback)
		{
			HTTPUtils.Post<object, LegalDocuments>(new object(), endPoint, "legalDocuments", authData.token, delegate(LegalDocuments pending)
			{
				// The accept call posts back the same object it received, so its body is the
				// pending documentIds along with that answer's resultCode and endpoint.
				if (pending.resultCode != ResultCode.Ok)
					callback(HandleLegalDocumentsResult.Failed);
				else if (pending.documentIds.Count == 0)
					callback(HandleLegalDocumentsResult.NoNewDocuments);
				else
					HTTPUtils.Post<LegalDocuments, HTTPUtils.BaseResult>(pending, endPoint, "acceptLegalDocuments", authData.token, delegate(HTTPUtils.BaseResult accepted)
					{
						callback(accepted.resultCode == ResultCode.Ok ? HandleLegalDocumentsResult.AcceptedNewDocuments : HandleLegalDocumentsResult.Failed);
					});
			});
		}
	}
}
