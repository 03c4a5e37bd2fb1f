/*
 * Stand-in for the Windows kernel32.dll, built as libkernel32.so: the private profile (INI)
 * calls and LoadLibrary / GetProcAddress / FreeLibrary, as the project's DllImports declare
 * them. Paths arrive with backslashes; they are mapped to '/'.
 */
#include <dlfcn.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>
#include <ctype.h>

#define MAX_LIBS 64

static void *libs[MAX_LIBS];

static char *unix_path(const char *path)
{
	char *p = strdup(path);
	for (char *c = p; *c; c++)
		if (*c == '\\')
			*c = '/';
	return p;
}

/* Copies s without its leading and trailing blanks into a new string. */
static char *trimmed(const char *s, size_t n)
{
	while (n > 0 && isspace((unsigned char)*s)) { s++; n--; }
	while (n > 0 && isspace((unsigned char)s[n - 1])) n--;
	return strndup(s, n);
}

/* Reads the file as a NULL-terminated array of lines, without their line ends. */
static char **read_lines(const char *path, int *count)
{
	char **lines = calloc(1, sizeof(char *));
	*count = 0;
	FILE *f = fopen(path, "r");
	if (!f)
		return lines;
	char *line = NULL;
	size_t cap = 0;
	ssize_t len;
	while ((len = getline(&line, &cap, f)) >= 0) {
		while (len > 0 && (line[len - 1] == '\n' || line[len - 1] == '\r'))
			line[--len] = 0;
		lines = realloc(lines, (*count + 2) * sizeof(char *));
		lines[(*count)++] = strdup(line);
		lines[*count] = NULL;
	}
	free(line);
	fclose(f);
	return lines;
}

static void free_lines(char **lines, int count)
{
	for (int i = 0; i < count; i++)
		free(lines[i]);
	free(lines);
}

/* True when the line is the header of the named section. */
static int is_section(const char *line, const char *section)
{
	char *t = trimmed(line, strlen(line));
	size_t n = strlen(t);
	int match = n >= 2 && t[0] == '[' && t[n - 1] == ']' && strlen(section) == n - 2 &&
		strncasecmp(t + 1, section, n - 2) == 0;
	free(t);
	return match;
}

/* Index of the key's line in the section that starts after line 'start', or -1; *end gets the
 * index just past the section's last non-empty line. */
static int find_key(char **lines, int count, int start, const char *key, int *end)
{
	int found = -1;
	*end = start + 1;
	for (int i = start + 1; i < count; i++) {
		const char *t = lines[i] + strspn(lines[i], " \t");
		if (*t == '[')
			break;
		if (*t)
			*end = i + 1;
		const char *eq = strchr(lines[i], '=');
		if (found < 0 && eq) {
			char *k = trimmed(lines[i], eq - lines[i]);
			if (strcasecmp(k, key) == 0)
				found = i;
			free(k);
		}
	}
	return found;
}

int GetPrivateProfileString(const char *section, const char *key, const char *def, char *buffer, int size, const char *path)
{
	char *file = unix_path(path);
	int count;
	char **lines = read_lines(file, &count);
	char *value = NULL;
	for (int i = 0; i < count && !value; i++) {
		int end;
		int k = is_section(lines[i], section) ? find_key(lines, count, i, key, &end) : -1;
		if (k >= 0) {
			char *eq = strchr(lines[k], '=') + 1;
			value = trimmed(eq, strlen(eq));
		}
	}
	const char *result = value ? value : (def ? def : "");
	int n = 0;
	if (size > 0) {
		n = strlen(result) < (size_t)size - 1 ? (int)strlen(result) : size - 1;
		memcpy(buffer, result, n);
		buffer[n] = 0;
	}
	free(value);
	free_lines(lines, count);
	free(file);
	return n;
}

long WritePrivateProfileString(const char *section, const char *key, const char *value, const char *path)
{
	char *file = unix_path(path);
	int count;
	char **lines = read_lines(file, &count);
	char *entry = malloc(strlen(key) + strlen(value) + 2);
	sprintf(entry, "%s=%s", key, value);
	int at = -1, replace = 0;
	for (int i = 0; i < count && at < 0; i++) {
		if (is_section(lines[i], section)) {
			int end;
			int k = find_key(lines, count, i, key, &end);
			replace = k >= 0;
			at = replace ? k : end;
		}
	}
	FILE *f = fopen(file, "w");
	if (!f) {
		free(entry);
		free_lines(lines, count);
		free(file);
		return 0;
	}
	for (int i = 0; i < count; i++) {
		if (i == at)
			fprintf(f, "%s\n", entry);
		if (!(i == at && replace))
			fprintf(f, "%s\n", lines[i]);
	}
	if (at == count)
		fprintf(f, "%s\n", entry);
	else if (at < 0)
		fprintf(f, "[%s]\n%s\n", section, entry);
	fclose(f);
	free(entry);
	free_lines(lines, count);
	free(file);
	return 1;
}

/* Handles are indexes into a table, since a library pointer does not fit the caller's int. */
int LoadLibrary(const char *path)
{
	char *file = unix_path(path);
	void *lib = dlopen(file, RTLD_NOW);
	free(file);
	if (!lib)
		return 0;
	for (int i = 0; i < MAX_LIBS; i++) {
		if (!libs[i]) {
			libs[i] = lib;
			return i + 1;
		}
	}
	dlclose(lib);
	return 0;
}

void *GetProcAddress(int handle, const char *name)
{
	return handle > 0 && handle <= MAX_LIBS && libs[handle - 1] ? dlsym(libs[handle - 1], name) : NULL;
}

int FreeLibrary(int handle)
{
	if (handle <= 0 || handle > MAX_LIBS || !libs[handle - 1])
		return 0;
	dlclose(libs[handle - 1]);
	libs[handle - 1] = NULL;
	return 1;
}
