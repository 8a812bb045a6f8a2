/* Stand-in for the web page that hosts a WebGL build: the functions the game imports from it. */
#include <stdio.h>
#include <stdlib.h>
#include <sys/stat.h>

/* The page goes to url. */
void redirect(const char* url)
{
    printf("Page redirects to %s\n", url);
    fflush(stdout);
}

/* Saves the bytes as $HOME/Downloads/filename, as a browser would. */
void download(const char* filename, const unsigned char* data, int length)
{
    const char* home = getenv("HOME");
    char folder[4096];
    char path[8192];
    snprintf(folder, sizeof folder, "%s/Downloads", home ? home : ".");
    snprintf(path, sizeof path, "%s/%s", folder, filename);
    mkdir(folder, 0755);

    FILE* file = fopen(path, "wb");
    if (file == NULL)
    {
        printf("Download of %s failed\n", path);
        fflush(stdout);
        return;
    }
    fwrite(data, 1, (size_t)length, file);
    fclose(file);

    printf("Downloaded %s (%d bytes)\n", path, length);
    fflush(stdout);
}
