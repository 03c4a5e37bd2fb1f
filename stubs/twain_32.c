/*
 * Plain stand-in for the scanner library twain_32.dll (a shared object under that name): it keeps
 * the 12-byte ScanOptions in a file in the user's home, lists the other processes that have this
 * library loaded, and ends them.
 */
#include <dirent.h>
#include <signal.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <unistd.h>
#include <uchar.h>

#define OPTIONS_SIZE 12

static unsigned char options[OPTIONS_SIZE];
static char16_t process_list[65536];

static void settings_file(char *path, size_t size)
{
	const char *home = getenv("HOME");
	snprintf(path, size, "%s/.twain_32.settings", home ? home : ".");
}

void *GetSettings(void)
{
	char path[4096];
	settings_file(path, sizeof path);
	memset(options, 0, OPTIONS_SIZE);
	FILE *f = fopen(path, "rb");
	if (f) {
		if (fread(options, 1, OPTIONS_SIZE, f) != OPTIONS_SIZE)
			memset(options, 0, OPTIONS_SIZE);
		fclose(f);
	}
	return options;
}

void SaveSettings(int prompt, const void *settings)
{
	(void)prompt;
	char path[4096];
	settings_file(path, sizeof path);
	FILE *f = fopen(path, "wb");
	if (f) {
		fwrite(settings, 1, OPTIONS_SIZE, f);
		fclose(f);
	}
}

/* True when another process has a file named twain_32.dll mapped. */
static int holds_library(int pid)
{
	char path[64], line[4096];
	snprintf(path, sizeof path, "/proc/%d/maps", pid);
	FILE *f = fopen(path, "r");
	int found = 0;
	while (f && !found && fgets(line, sizeof line, f)) {
		line[strcspn(line, "\n")] = 0;
		const char *name = strrchr(line, '/');
		found = name && strcmp(name + 1, "twain_32.dll") == 0;
	}
	if (f)
		fclose(f);
	return found;
}

static void process_name(int pid, char *name, size_t size)
{
	char path[64];
	snprintf(path, sizeof path, "/proc/%d/comm", pid);
	FILE *f = fopen(path, "r");
	name[0] = 0;
	if (f) {
		if (fgets(name, size, f))
			name[strcspn(name, "\n")] = 0;
		fclose(f);
	}
}

/* Calls found(pid, name) for each other process that holds the library. */
static void each_holder(void (*found)(int, const char *))
{
	DIR *dir = opendir("/proc");
	struct dirent *e;
	while (dir && (e = readdir(dir))) {
		int pid = atoi(e->d_name);
		if (pid > 0 && pid != getpid() && holds_library(pid)) {
			char name[256];
			process_name(pid, name, sizeof name);
			found(pid, name);
		}
	}
	if (dir)
		closedir(dir);
}

/* Copies the ASCII text into dst as UTF-16, at most cap - 1 characters and a terminator; returns
 * how many it copied. */
static size_t widen(char16_t *dst, size_t cap, const char *text)
{
	size_t i = 0;
	for (; text[i] && i < cap - 1; i++)
		dst[i] = (unsigned char)text[i];
	dst[i] = 0;
	return i;
}

static size_t list_length;

static void add_to_list(int pid, const char *name)
{
	char entry[300];
	snprintf(entry, sizeof entry, "%s#ID#%d;", name, pid);
	list_length += widen(process_list + list_length, sizeof process_list / sizeof *process_list - list_length, entry);
}

/* UTF-16 text "name#ID#pid;" for each other process that holds the library. */
char16_t *GetRunningProcesses(void)
{
	list_length = 0;
	process_list[0] = 0;
	each_holder(add_to_list);
	return process_list;
}

static void (*notify)(const char16_t *name);

static void end_process(int pid, const char *name)
{
	char16_t wide[256];
	widen(wide, sizeof wide / sizeof *wide, name);
	notify(wide);
	kill(pid, SIGTERM);
}

void TerminateProcesses(void (*callback)(const char16_t *name))
{
	notify = callback;
	each_holder(end_process);
}
