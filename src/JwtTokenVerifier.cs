/*
 * Decodes a JWT with the UTF-8 bytes of a shared key and returns its payload text; any exception
 * is logged and yields an empty string.
 */
using Jose;
using LitJson;
using System;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

public static class JwtTokenVerifier
{
    public static string TokenDecode(string token, string secretKey)
    {
        string decodedToken = "";
        try
        {
            decodedToken = JWT.Decode(token, Encoding.UTF8.GetBytes(secretKey));

            Debug.Log("decodedToken: " + decodedToken);
        }
        catch (Exception ex)
        {
            // Verification failed, token is invalid
            Debug.LogError("Error verifying JWT token: " + ex.Message);

        }
        // Still empty here if decoding threw.
        return decodedToken;
    }
}
