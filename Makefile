# make test: builds the stand-ins, Live and its tests, and runs the tests under Xvfb.
# make run: starts Live on the current display in a scratch copy of data/ (run/).
include stubs/stubs.mk

export MONO_IOMAP = all
export LIVE_WINDOWS ?= /tmp/live-windows
STUBS_PATH = $(CURDIR)/$(STUBS_BIN)

build: stubs
	dotnet build src/Live.csproj

test: stubs
	dotnet build tests/Live.Tests
	LD_LIBRARY_PATH=$(STUBS_PATH) xvfb-run -a dotnet test tests/Live.Tests --no-build

# Live runs under a copy of mono named Live: other processes see a Mono program by its runtime's
# file name, and Program's check for a second Live looks for processes named Live.
run: build
	[ -d run ] || cp -r data run
	[ -x $(STUBS_BIN)/Live ] || cp "$$(readlink -f "$$(command -v mono)")" $(STUBS_BIN)/Live
	cd run && PATH=$(STUBS_PATH):$$PATH LD_LIBRARY_PATH=$(STUBS_PATH) sh -c \
		'TimeLine & timeline=$$!; Live $(CURDIR)/src/bin/Debug/net48/Live.exe; kill $$timeline'

.PHONY: build test run
