/* A plain stand-in for macOS's IOKit and CoreFoundation: the calls src/IOKitFramework.cs
   imports, served from the file IOKIT_REGISTRY names, else stubs/registry.txt, read at each
   IOServiceGetMatchingServices. One object a line, tab-separated: class, parent's line
   number (0 for none), key=value properties (numbers in decimal). */
#include <stdio.h>
#include <stdlib.h>
#include <string.h>

static char lines[256][512], dict[512];
static int count, next;

char *IOServiceMatching (char *name)
{
	sprintf (dict, "\t%s\t", name);
	return dict;
}

char *__CFStringMakeConstantString (char *s)
{
	return strdup (s);
}

void CFDictionarySetValue (char *d, char *key, char *value)
{
	sprintf (d + strlen (d), "%s=%s\t", key, value);
}

int IOServiceGetMatchingServices (void *port, char *d, char **iterator)
{
	char *path = getenv ("IOKIT_REGISTRY");
	FILE *f = fopen (path ? path : "stubs/registry.txt", "r");
	if (!f)
		return 1;
	for (count = next = 0; count < 256 && fgets (lines[count] + 1, 510, f); count++) {
		lines[count][0] = '\t';
		strcpy (lines[count] + strcspn (lines[count], "\r\n"), "\t");
	}
	fclose (f);
	*iterator = d;
	return 0;
}

char *IOIteratorNext (char *d)
{
	char field[512], *p, *q;
	while (next < count) {
		char *line = lines[next++];
		for (p = d; (q = strchr (p + 1, '\t')); p = q) {
			sprintf (field, "%.*s", (int) (q - p + 1), p);
			if (!strstr (line, field))
				break;
		}
		if (!q)
			return line;
	}
	return NULL;
}

int IOObjectRelease (char *entry)
{
	return 0;
}

int IOObjectConformsTo (char *entry, char *name)
{
	int n = strlen (name);
	return !strncmp (entry + 1, name, n) && entry[n + 1] == '\t';
}

int IORegistryEntryGetParentEntry (char *entry, char *plane, char **parent)
{
	int n = atoi (strchr (entry + 1, '\t') + 1);
	if (n < 1)
		return 1;
	*parent = lines[n - 1];
	return 0;
}

char *IORegistryEntryCreateCFProperty (char *entry, char *key, void *allocator, int options)
{
	char field[512], *v;
	sprintf (field, "\t%s=", key);
	if (!(v = strstr (entry, field)))
		return NULL;
	v += strlen (field);
	return strndup (v, strcspn (v, "\t"));
}

char CFStringGetCString (char *s, char *buffer, long size, int encoding)
{
	return snprintf (buffer, size, "%s", s) < size;
}

char CFNumberGetValue (char *number, long type, int *value)
{
	*value = atoi (number);
	return 1;
}

void CFRelease (void *cf)
{
	free (cf);
}
