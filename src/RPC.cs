/*
 * Request codes with explicit integer values, kept fixed for serialization.
 */
using System;

[Serializable]
public enum RPC : int
{
    Login = 201,
    UploadMaxScore = 302,
    WorldRankings = 301
}
