# Builds the stand-ins for Windows and for the programs Live talks to into stubs/bin.
STUBS_BIN = stubs/bin
STUBS = $(STUBS_BIN)/libkernel32.so $(STUBS_BIN)/libuser32.so $(STUBS_BIN)/libwinmm.so $(STUBS_BIN)/libbpm.so \
	$(STUBS_BIN)/control_board.exe $(STUBS_BIN)/TimeLine $(STUBS_BIN)/ScreenControl.exe

stubs: $(STUBS)

$(STUBS_BIN)/lib%.so: stubs/%.c stubs/key.h
	@mkdir -p $(STUBS_BIN)
	gcc -O2 -Wall -shared -fPIC -o $@ $< -lpthread -lm

$(STUBS_BIN)/libuser32.so: stubs/user32.c stubs/window.h
	@mkdir -p $(STUBS_BIN)
	gcc -O2 -Wall -shared -fPIC -o $@ $< -lpthread -lX11

$(STUBS_BIN)/control_board.exe: stubs/control_board.c stubs/window.h
	@mkdir -p $(STUBS_BIN)
	gcc -O2 -Wall -o $@ $<

$(STUBS_BIN)/TimeLine: stubs/timeline.c stubs/window.h
	@mkdir -p $(STUBS_BIN)
	gcc -O2 -Wall -o $@ $<

$(STUBS_BIN)/ScreenControl.exe: stubs/screencontrol.c stubs/key.h
	@mkdir -p $(STUBS_BIN)
	gcc -O2 -Wall -o $@ $<

.PHONY: stubs
