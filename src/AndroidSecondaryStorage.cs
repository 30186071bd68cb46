/*
 * Stores string values as files under Application.persistentDataPath, one file per key, with each
 * value Base64-encoded on write and decoded on read. Every public call first normalizes the name
 * with ToKeyName and then checks it with IsAlphanumeric, throwing a FormatException for names that
 * fail. Write errors are logged and swallowed, and read or decode errors fall back to the caller's
 * default value.
 */
using System;
using System.IO;
using System.Text.RegularExpressions;
using EduUtils.Common;
using UnityEngine;

public static class AndroidSecondaryStorage {
    private static string GetStoragePath() {
        return Application.persistentDataPath;
    }

    /// <summary>
    /// Trims outer whitespace and turns inner spaces into underscores, so " high score " becomes
    /// "high_score" and then passes validation.
    /// </summary>
    private static string ToKeyName(string name) {
        return name.Trim().Replace(' ', '_');
    }

    private static FormatException InvalidKey(string keyName) {
        return new FormatException("The key name '" + keyName + "' contains non-alphanumeric characters. It must only contain A-Z, a-z, 0-9.");
    }

    public static void SetKey(string name, string value) {
        var keyName = ToKeyName(name);
        if (!IsAlphanumeric(keyName)) {
            throw InvalidKey(keyName);
        }

        var filePath = Path.Combine(GetStoragePath(), keyName);
        var encoded = StringUtils.Base64Encode(value);

        try {
            // The directory is the storage root itself, and it is created here if it does not
            // exist yet.
            var directory = Path.GetDirectoryName(filePath);
            if (!Directory.Exists(directory)) {
                Directory.CreateDirectory(directory);
            }
            File.WriteAllText(filePath, encoded);
        } catch (IOException e) {
            Debug.LogError("Failed to write file " + filePath + ": " + e.Message);
        }
    }

    public static string GetKey(string name, string defaultValue) {
        var keyName = ToKeyName(name);
        if (!IsAlphanumeric(keyName)) {
            throw InvalidKey(keyName);
        }

        var filePath = Path.Combine(GetStoragePath(), keyName);
        // A missing file is not treated as an error: the default comes back without any log entry.
        if (!File.Exists(filePath)) {
            return defaultValue;
        }

        try {
            return StringUtils.Base64Decode(File.ReadAllText(filePath));
        } catch (IOException e) {
            Debug.LogError("Failed to read file " + filePath + ": " + e.Message);
        } catch (FormatException e) {
            Debug.LogError("Failed to decode Base64 content from " + filePath + ": " + e.Message);
        }

        return defaultValue;
    }

    public static bool IsAlphanumeric(string input) {
        // Accepts letters, digits, underscores and hyphens; an empty string fails because +
        // requires at least one character.
        var pattern = "^[a-zA-Z0-9_-]+$";
        return Regex.IsMatch(input, pattern);
    }

    public static bool Exists(string name) {
        var keyName = ToKeyName(name);
        if (!IsAlphanumeric(keyName)) {
            throw InvalidKey(name);
        }

        return File.Exists(Path.Combine(GetStoragePath(), keyName));
    }
}
